using Model.Analytics;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

/// <summary>
/// Opens the user guide that ships beside the program, at the page of a section.
/// </summary>
public partial class UserGuideService
{
    static UserGuideService()
    {
        _corePath = Path.Combine(AppContext.BaseDirectory, "UserGuide", "index.html");
    }

    public UserGuideService(IAnalyticsService analyticsService, IProcessLaunchService processLaunchService)
    {
        _analyticsService = analyticsService;
        _processLaunchService = processLaunchService;
    }

    public void OpenUserGuide() => OpenUserGuide(UserGuideSection.Introduction);

    public void OpenUserGuide(UserGuideSection section)
    {
        // The section is reported by its enum name.
        _analyticsService.ReportOpenHelpDialog(section.ToString());
        _processLaunchService.Open(PathToSection(section));
    }

    /// <summary>
    /// The introduction is the guide's first page; every other section is an anchor on it.
    /// </summary>
    public static string PathToSection(UserGuideSection section)
        => section == UserGuideSection.Introduction ? _corePath : $"{_corePath}#{section}";
}
