/*
 * Wraps a string-keyed dictionary of DataTableDisplaySettings and converts it to and from compact
 * JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ViewModels.Settings
{
    public record DataTableSettings
    {
        public Dictionary<string, DataTableDisplaySettings> Settings
        {
            get => _headers;
            set => _headers = value;
        }

        /// <summary>
        /// Stays null until it is assigned or deserialized, so readers of Settings must handle
        /// null. Record equality compares this dictionary by reference, not by its contents.
        /// </summary>
        private Dictionary<string, DataTableDisplaySettings> _headers = null;

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static DataTableSettings Deserialize(string json)
        {
            DataTableSettings settings = JsonConvert.DeserializeObject<DataTableSettings>(json);
            if (settings == null)
            {
                settings = new DataTableSettings();
            }

            return settings;
        }
    }
}
