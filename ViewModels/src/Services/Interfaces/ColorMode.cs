/*
 * Lists light, dark and automatic color modes, which Newtonsoft.Json writes as names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ViewModels.Services.Interfaces;

[JsonConverter((typeof(StringEnumConverter)))]
public enum ColorMode
{
    Light,
    Dark,
    Auto
}
