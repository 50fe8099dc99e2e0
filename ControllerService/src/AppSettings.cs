using Newtonsoft.Json;

namespace ControllerService
{
    /// <summary>
    /// Settings of the controller service, kept as JSON by SettingsManager.
    /// </summary>
    public class AppSettings
    {
        public static AppSettings? FromJson(string json) => JsonConvert.DeserializeObject<AppSettings>(json);

        public string ToJson() => JsonConvert.SerializeObject(this, Formatting.Indented);
    }
}
