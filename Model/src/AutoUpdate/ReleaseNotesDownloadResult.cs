/*
 * Holds either downloaded release notes or the exception from a failed download; each constructor
 * sets one property and leaves the other null.
 */
using System;

namespace Model.AutoUpdate {
    public class ReleaseNotesDownloadResult {
        public ReleaseNotesDownloadResult(string releaseNotes) {
            ReleaseNotes = releaseNotes;
        }

        public ReleaseNotesDownloadResult(Exception exception) {
            Exception = exception;
        }

        public string ReleaseNotes { get; }
        public Exception Exception { get; }
    }
}
