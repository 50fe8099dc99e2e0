/*
 * Reports whether an update check ended with any error, as one immutable flag.
 */
namespace Model.AutoUpdate {
    public record UpdateCheckResult(bool AnyError);
}
