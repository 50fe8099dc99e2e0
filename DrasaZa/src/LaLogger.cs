/*
 * Forwards messages from the la.avdecc bindings logger into NLog: onLogItem maps the bindings
 * level to an NLog level and logs the item's message text.
 */
using la.avdecc.logger;

namespace DrasaZa;

public class LaLogger : Logger.Observer
{
    private readonly NLog.Logger _logger;

    public LaLogger()
    {
        _logger = NLog.LogManager.GetCurrentClassLogger();
    }

    public override void onLogItem(Level level, LogItem item)
    {
        _logger.Log(GetLogLevel(level), item.getMessage());
    }

    private NLog.LogLevel GetLogLevel(Level level)
    {
        NLog.LogLevel logLevel;
        switch (level)
        {
            case Level.Trace:
                logLevel = NLog.LogLevel.Trace;
                break;
            case Level.Debug:
                logLevel = NLog.LogLevel.Debug;
                break;
            case Level.Info:
                logLevel = NLog.LogLevel.Info;
                break;
            case Level.Warn:
                logLevel = NLog.LogLevel.Warn;
                break;
            case Level.Error:
                logLevel = NLog.LogLevel.Error;
                break;
            // Level.None and any unlisted level fall back to Trace, so no message is dropped at
            // mapping time, though it shows only when Trace is enabled.
            case Level.None:
                logLevel = NLog.LogLevel.Trace;
                break;
            default:
                logLevel = NLog.LogLevel.Trace;
                break;
        }
        return logLevel;
    }
}
