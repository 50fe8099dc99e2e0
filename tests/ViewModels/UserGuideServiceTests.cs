using Model.Analytics;
using Tests.Model;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels;

/// <summary>
/// F1 and the Help menu open the user guide that ships beside the program.
/// </summary>
public class UserGuideServiceTests
{
    [Fact]
    public void TheGuideThatHelpOpensShipsWithTheProgram()
    {
        var launcher = Fake<IProcessLaunchService>.Create();
        var userGuide = new UserGuideService(new LogAnalyticsService(), launcher.Object);

        userGuide.OpenUserGuide();

        var path = (string)launcher.CallsTo(nameof(IProcessLaunchService.Open)).Single()[0]!;
        Assert.True(File.Exists(path), path);
    }
}
