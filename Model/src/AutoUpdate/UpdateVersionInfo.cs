/*
 * Parses the version string into a Version at construction, so malformed text throws there.
 */
using System;

namespace Model.AutoUpdate {
    public class UpdateVersionInfo {
        public UpdateVersionInfo(string version) {
            Version = new Version(version);
        }

        public Version Version { get; }
    }
}
