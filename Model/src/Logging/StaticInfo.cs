namespace Model.Logging;

/// <summary>
/// What the support bundle tells about the program and the machine it runs on.
/// </summary>
public record StaticInfo
{
    public AppInfo AppInfo { get; set; }

    public HardwareInfo HardwareInfo { get; set; }

    public RuntimeInfo RuntimeInfo { get; set; }

    public SystemInfo SystemInfo { get; set; }

    public DisplayInfo DisplayInfo { get; set; }
}

public record AppInfo
{
    public string Version { get; init; }
}

public record HardwareInfo
{
    public string Cpu { get; set; }
}
