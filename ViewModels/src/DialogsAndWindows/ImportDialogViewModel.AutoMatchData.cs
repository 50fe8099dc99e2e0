using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;

namespace ViewModels.DialogsAndWindows
{
    /// <summary>
    /// Einkapselt die Daten der Import-Geräte <see cref="ImportConnection"/>, die
    /// die Sensoren mit den <see cref="TargetDevice"/>s verknüpfen.
    /// </summary>
    public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
    {
        private partial record AutoMatchData(IEnumerable<IGrouping<ulong, SavedDevice>> SavedDevicesByModel, IEnumerable<IGrouping<ulong, TargetDevice>> TargetDevicesByModel)
        {
            /// <summary>
            /// Sets match, if and only if not already matched (in theory, not required).
            /// </summary>
            public bool AddMatch(SavedDevice savedDevice, TargetDevice targetDevice)
            {
                // Checking both sets first keeps the pairing one-to-one: a saved device or target
                // device already matched is refused, and neither set is changed, so the two sets
                // stay the same size.
                if (MatchedSavedDevices.Contains(savedDevice) || MatchedTargetDevices.Contains(targetDevice))
                {
                    return false;
                }

                // After the check both adds always succeed and return true; the && only skips the
                // second add if the first reports a duplicate.
                return MatchedSavedDevices.Add(savedDevice) && MatchedTargetDevices.Add(targetDevice);
            }

            public HashSet<SavedDevice> MatchedSavedDevices { get; } = new HashSet<SavedDevice>();

            public HashSet<TargetDevice> MatchedTargetDevices { get; } = new HashSet<TargetDevice>();
        }

        /// <summary>
        /// ClickRemoveConnectionCount counts how often the user removes a link.
        /// </summary>
        private class ImportAnalytics
        {
            public bool TargetDevicesSaveAllProperties { get; set; }

            public bool HasChanges { get; set; }

            public int TargetDevicesCount { get; set; }

            public int ClickRemoveConnectionCount { get; set; }
        }
    }
}
