/*
 * Opens user guide sections through a process launcher, reporting each opening to analytics first.
 * The section-to-path lookup is a numbered step chain that picks a target from the section value
 * and returns the path left in a shared variable.
 */
using ViewModels.Services.Interfaces;

using Model.Analytics;

namespace ViewModels.Services;

public partial class UserGuideService : IUserGuideService
{
    private static readonly string _corePath;
    private readonly IAnalyticsService _analyticsService;
    private readonly IProcessLaunchService _processLaunchService;
    private static nint[] _steps;

    private static void OpenIntroductionStep(ref int next, ref int done, ref int spare, UserGuideService service)
    {
        service.OpenUserGuide(UserGuideSection.Introduction);
        done = 0;
    }

    private static string SectionPathEntryStep(ref int next, ref int done, ref int spare, ref object boxed, ref string path, UserGuideSection section)
    {
        next = 19;
        return default;
    }

    private static string ReturnPathStep(ref int next, ref int done, ref int spare, ref object boxed, ref string path, UserGuideSection section)
    { var value = path; done = 0; return value; }

    private static string SelectSectionStep(ref int next, ref int done, ref int spare, ref object boxed, ref string path, UserGuideSection section)
    {
        var value = (int)section;
        // Sections 0 to 12 keep their value, and anything else becomes 13, including negatives,
        // which the unsigned cast makes large. Adding 21 gives targets 21 to 34, e.g. 5 → 26, 20 →
        // 34, -1 → 34.
        value -= (value - 13) * ((uint)value > 12 ? 1 : 0);
        value += 21;
        next = value;
        return default;
    }

    private static void ReportAndOpenSectionStep(ref int next, ref int done, ref int spare, UserGuideService service, ref UserGuideSection section)
    {
        // The report goes out before the open call and uses the section name from ToString.
        service._analyticsService.ReportOpenHelpDialog(section.ToString());
        service._processLaunchService.Open(PathToSection(section));
        done = 0;
    }
}
