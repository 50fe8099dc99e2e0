/*
 * Stores two boolean options that are both false by default; as a record it compares by value.
 */
namespace ViewModels.Settings;

public record CbrSettings
{
    public bool IncludeSubOrgs
    {
        get => _includeSubOrgs;
        set => _includeSubOrgs = value;
    }

    public bool AutoUpdateModels
    {
        get => _autoUpdateModels;
        set => _autoUpdateModels = value;
    }

    private bool _includeSubOrgs;

    private bool _autoUpdateModels = false;
}
