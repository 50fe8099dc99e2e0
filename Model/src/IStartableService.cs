/*
 * Minimal start and stop contract extended by other service interfaces here, such as
 * IAudioClustersService and IChangeTrackingService.
 */
namespace Model;

public interface IStartableService
{
	void Start();
	void Stop();
}
