/*
 * Opens the user guide, either as a whole or at a given section.
 */
namespace ViewModels.Services.Interfaces
{
    public interface IUserGuideService
    {
        void OpenUserGuide();
        void OpenUserGuide(UserGuideSection section);
    }
}
