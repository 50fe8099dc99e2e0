/*
 * Reports update download progress as a single integer percentage in an immutable record.
 */
namespace Model.AutoUpdate {
    public record UpdateDownloadProgress(int Percentage);
}
