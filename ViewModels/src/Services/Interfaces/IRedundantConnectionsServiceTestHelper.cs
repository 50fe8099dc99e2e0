/*
 * Offers an awaitable flush for the redundant connections service.
 */
namespace ViewModels.Services.Interfaces;

public interface IRedundantConnectionsServiceTestHelper
{
    Task FlushAsync();
}
