/*
 * Feeds the entity model picker dialog with fixed design-time data. The constructor sets
 * DataSource to the built-in source. DesignOpenFileAsync waits briefly and then switches
 * DataSource alternately between a four-model file source and a one-model file source.
 * DesignNotifyAsync turns the placeholder app state's IsProcessing on for 1.5 seconds, then sets
 * SelectedCount to 1 and clears StartIndex. The static config arrays are shared by the nested
 * sources' model entries, and Config builds each entry with index 0 and an empty path.
 */
using CommunityToolkit.Mvvm.Input;
using TelbeVo.ViewModels.DialogsAndWindows;
using TelbeVo.ViewModels.EntityModelPicker;
using TelbeVo.ViewModels.Services.Interfaces;
using EntityModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelbeVo.XamlUtils.DesignData {
    public class DesignEntityModelPickerDialogData : EntityModelPickerDialogViewModelCore {
        /// <summary>
        /// Chooses the source for the next DesignOpenFileAsync call; starting as true means the
        /// first call shows _file1, the four-model source.
        /// </summary>
        private bool _selectedSingleFile = true;

        private readonly IEntityModelSource _file1 = new PlaceHolderFileSource();
        private readonly IEntityModelSource _file2 = new PlaceHolderFileSingleSource();
        private readonly IEntityModelSource _builtInSource = new PlaceHolderSource();
        private readonly PlaceholderAppState _placeholderAppState = new();

        private static readonly EntityModelConfigEntry[] _defaultConfig = [
            Config("Default"),
        ];

        private static readonly EntityModelConfigEntry[] _configs = [
            Config("96 kHz"),
            Config("48 kHz"),
        ];

        /// <summary>
        /// The second entry passes appendVariant false, so its name stays "Redundant" while its
        /// variant is also "Redundant".
        /// </summary>
        private static readonly EntityModelConfigEntry[] _redunt = [
            Config("Default"),
            Config("Redundant", "Redundant", false),
        ];

        public DesignEntityModelPickerDialogData() {
            DataSource = _builtInSource;
        }

        public IMainAppStateService MainAppState => _placeholderAppState;

        public IEntityModelSource BuiltInSource => _builtInSource;

        /// <summary>
        /// The variant is appended only when it is non-null and appendVariant is true: Config("A",
        /// "B") gives name "A B" and variant "B", while Config("Default") gives name "Default" and
        /// a null variant.
        /// </summary>
        private static EntityModelConfigEntry Config(string name, string? variant = null, bool appendVariant = true) {
            return new EntityModelConfigEntry(0u, name + (variant != null && appendVariant ? " " + variant : string.Empty), variant, string.Empty);
        }

        private void DesignCloseAction() {
            // Asks bindings to re-query CloseCommand's CanExecute; no other state changes here.
            CloseCommand.NotifyCanExecuteChanged();
        }

        public class PlaceHolderSource : IEntityModelSource {
            public string Name => "Milan Manager";

            public string Description => "Definitions embedded within the Milan Manager program.";
        }

        public class PlaceHolderFileSource : IEntityModelSource {
            /// <summary>
            /// Keeps the text after the last '/', the file name of Path; a path with no '/' yields
            /// the whole string.
            /// </summary>
            public string Name => Path .Split('/').Last();

            public string Description => Path;

            private readonly string Path = "/mnt/sata_storage1/Themes.bck/02_Etheron_Windows10_dark_extended/output/Etheron_Windows_10_dark_extended.tar.xz";

            /// <summary>
            /// A new array is built on each read; Demo1 and Demo2 share _redunt, so both list the
            /// same two configs.
            /// </summary>
            public System.Collections.Generic.IEnumerable<EntityModelEntry> Models => new[] {
                new EntityModelEntry("Custom Vendor", "Demo1", _redunt),
                new EntityModelEntry("Custom Vendor", "Demo2", _redunt),
                new EntityModelEntry("Custom Vendor", "Demo3", _defaultConfig),
                new EntityModelEntry("Custom Vendor", "DemoConfigs", _configs),
            };
        }

        private class PlaceHolderFileSingleSource : IEntityModelSource {
            public string Name => Path.Split('/').Last();

            public string Description => Path;

            private readonly string Path = "/Users/demo-user/Downloads/Studio-2022.3.8-mac/Studio.app";

            /// <summary>
            /// A single model, so the picker can be previewed with a file that holds one device.
            /// </summary>
            public IEnumerable<EntityModelEntry> Models => new[] {
                new EntityModelEntry("SingleDeviceInFile Vendor", "DemoConfigs", _configs),
            };
        }

        private static EntityModelConfigEntry[] MapConfigs(string name, EntityModelConfigEntry[] configs) {
            // Copies each config, keeping Index and Path, appending name to Name and using name as
            // Variant; with name "X", "48 kHz" becomes "48 kHz X".
            return configs.Select(e => new EntityModelConfigEntry(e.Index, $"{e.Name} {name}", name, e.Path)).ToArray();
        }

        private async global::System.Threading.Tasks.Task DesignNotifyAsync() {
            // IsProcessing stays true across the 1.5 second delay, so the processing state is
            // visible for that long.
            _placeholderAppState.IsProcessing = true;
            await Task.Delay(1500);
            _placeholderAppState.IsProcessing = false;
            // After processing ends, one selection is reported and StartIndex is reset to null.
            SelectedCount = 1;
            StartIndex = null;
        }

        private async global::System.Threading.Tasks.Task DesignOpenFileAsync() {
            await Task.Delay(150);

            // toggle between 1 and 2
            DataSource = _selectedSingleFile ? _file1 : _file2;
            _selectedSingleFile = !_selectedSingleFile;
        }
    }
}
