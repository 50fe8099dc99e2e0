/*
 * Records End User License Agreement acceptance for each app version in a JSON file in the
 * settings directory, mapping the formatted version string to the time of acceptance.
 * IsEulaAccepted checks for the current version's key. SaveEulaAccepted reads the existing map,
 * sets the current version, creates the directory if needed and writes the file asynchronously. It
 * also creates and recognises an UnauthorizedAccessException tagged as a EULA refusal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Model;
using Newtonsoft.Json;
using ViewModels.Utils;

namespace TelbeVo.Utils;

public static class EulaUtils
{
    private static readonly string _filepath;

    static EulaUtils()
    {
        _filepath = Path.Combine(Consts.SettingsDir, "Eula.json");
    }
    
    public static bool IsEulaAccepted() =>
        GetSavedContent().ContainsKey(AppVersionUtils.CurrentFormattedString);

    private static Dictionary<string, DateTimeOffset> GetSavedContent()
    {
        // A missing file, a read error, malformed JSON or a literal null all end in an empty
        // dictionary, so acceptance reads as false.
        Dictionary<string, DateTimeOffset>? content = null;
        if (File.Exists(_filepath))
        {
            try
            {
                content = JsonConvert.DeserializeObject<Dictionary<string, DateTimeOffset>>(File.ReadAllText(_filepath));
            }
            catch (Exception)
            {
            }
        }

        return content ?? [];
    }

    public static Task SaveEulaAccepted()
    {
        var saveData = GetSavedContent();
        // Earlier versions' entries are kept; accepting again for the same version replaces its
        // timestamp.
        saveData[AppVersionUtils.CurrentFormattedString] = DateTimeOffset.Now;
        
        if(!Directory.Exists(Consts.SettingsDir))
            Directory.CreateDirectory(Consts.SettingsDir);
        return File.WriteAllTextAsync(_filepath, JsonConvert.SerializeObject(saveData));
    }

    public static Exception CreateEulaNotAcceptedException()
    {
        var exception = new UnauthorizedAccessException("Eula not accepted");
        exception.Data["type"] = "EULA";
        return exception;
    }

    /// <summary>
    /// Both the exception type and the "EULA" tag must match, so other UnauthorizedAccessExceptions
    /// are not taken as EULA refusals.
    /// </summary>
    public static bool IsEulaNotAcceptedException(Exception exception) =>
        exception is UnauthorizedAccessException
        && exception.Data.Contains("type")
        && "EULA".Equals(exception.Data["type"]);
}
