/*
 * Names the two app view modes, matrix and channels; System.Text.Json serializes them as strings.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace ViewModels.Services.Interfaces;

[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
public enum AppViewMode
{
    Matrix,
    Channels
}
