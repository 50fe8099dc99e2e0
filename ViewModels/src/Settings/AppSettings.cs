/*
 * Holds the application's user settings as one object that round-trips through JSON with
 * Newtonsoft.Json. Each public property is a plain getter and setter over a private field, so the
 * JSON names come from the property names and not the field names. Serialize writes the whole
 * object as indented JSON. Deserialize builds a new instance, assigns through the setters, and
 * returns a fresh default instance when the JSON yields null.
 */
using System.Collections.Frozen;
using Model;
using Model.SystemId;
using Newtonsoft.Json;
using ViewModels.Services.Interfaces;

namespace ViewModels.Settings
{
    public class AppSettings
    {
        /// <summary>
        /// Backing field for ShowPreviewFeatures, despite its name.
        /// </summary>
        private bool _showPageHeader;

        /// <summary>
        /// Backing field for UseItalicNamesForVirtualEntities.
        /// </summary>
        private bool _devicesGoingToMonitor;

        private WindowPositionSettings _windowPositioning;

        private DataTableSettings _dataTableSettings;

        private SelectionGroupsSettings _selection;

        private SamplingRateSettings _samplingRate;

        private TeachingTipsSettings   _teachingTips;

        private ColorMode  _colorMode;

        private VersionHistorySettings _versionHistorySettings;

        private NetworkDiagramSettings _networkDiagramSettings;

        private AppViewMode _appViewMode;

        private CbrSettings _cbrSettings;

        private readonly object _devicesListLock;

        public bool ShowPreviewFeatures
        {
            get => _showPageHeader;
            set => _showPageHeader = value;
        }

        public bool UseItalicNamesForVirtualEntities
        {
            get => _devicesGoingToMonitor;
            set => _devicesGoingToMonitor = value;
        }

        public WindowPositionSettings WindowPositioning
        {
            get => _windowPositioning;
            set => _windowPositioning = value;
        }

        public DataTableSettings DataTableSettings
        {
            get => _dataTableSettings;
            set => _dataTableSettings = value;
        }

        public SelectionGroupsSettings Selection
        {
            get => _selection;
            set => _selection = value;
        }

        public SamplingRateSettings SamplingRate
        {
            get => _samplingRate;
            set => _samplingRate = value;
        }

        public TeachingTipsSettings TeachingTips
        {
            get => _teachingTips;
            set => _teachingTips = value;
        }

        public ColorMode ColorMode
        {
            get => _colorMode;
            set => _colorMode = value;
        }

        public VersionHistorySettings VersionHistorySettings
        {
            get => _versionHistorySettings;
            set => _versionHistorySettings = value;
        }

        public NetworkDiagramSettings NetworkDiagramSettings
        {
            get => _networkDiagramSettings;
            set => _networkDiagramSettings = value;
        }

        public AppViewMode AppViewMode
        {
            get => _appViewMode;
            set => _appViewMode = value;
        }

        public CbrSettings CbrSettings
        {
            get => _cbrSettings;
            set => _cbrSettings = value;
        }

        public object DevicesListLock => _devicesListLock;

        /// <summary>
        /// Indented formatting only affects readability; Deserialize accepts either layout.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public static AppSettings Deserialize(string json)
        {
            // Properties missing from the JSON keep the values of a new instance, so partial files
            // still load. Malformed JSON throws a Newtonsoft.Json exception rather than reaching
            // the fallback below.
            AppSettings settings = JsonConvert.DeserializeObject<AppSettings>(json);
            // The JSON text "null" deserializes to null, and replacing it means callers never get
            // null back. Nested settings such as CbrSettings and DataTableSettings are still null
            // on this fallback.
            if (settings == null)
            {
                settings = new AppSettings();
            }

            return settings;
        }
    }
}
