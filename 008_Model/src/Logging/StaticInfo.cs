namespace Model.Logging;

/// <summary>
/// Groups fixed environment facts into one value to attach to diagnostic reports.
/// </summary>
public record StaticInfo(AppInfo App, HardwareInfo Hardware, RuntimeInfo Runtime, SystemInfo System, DisplayInfo Display);

public record AppInfo(string WorkingDirectory);

public record HardwareInfo(string Cpu);
