/*
 * Newtonsoft.Json converters. One stores read-only sets as plain JSON arrays. The other reads enum
 * names as strings and falls back to TeachingTip.End when the value can't be read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using ViewModels.Teaching;

namespace ViewModels.Utils
{
    public static class JsonConverters
    {
        public class ReadOnlySetConverter<T> : JsonConverter<IReadOnlySet<T>>
        {

            public override IReadOnlySet<T>? ReadJson (
                JsonReader reader,
                Type objectType,
                IReadOnlySet<T>? existingValue,
                bool hasExistingValue,
                JsonSerializer serializer )
            {
                // The array is read as a general sequence first, since the set interface can't be
                // built directly.
                var deserializedObject = serializer.Deserialize<IEnumerable<T>>( reader );

                // A JSON null gives null. Duplicates collapse, so [1,1,2] becomes a frozen set of
                // 1 and 2.
                return deserializedObject is null
                    ? null
                    : deserializedObject.ToFrozenSet();
            }

            public override void WriteJson(
                JsonWriter writer,
                IReadOnlySet<T>? value,
                JsonSerializer serializer )
            {
                // Passing IEnumerable<T> as the type writes the set as an ordinary array, which is
                // the shape ReadJson expects.
                serializer.Serialize( writer, value, typeof( IEnumerable<T> ) );
            }
        }

        public class TeachingTipEnumConverter : StringEnumConverter
        {
            public override object? ReadJson(
                JsonReader reader,
                Type objectType,
                object? existingValue,
                JsonSerializer serializer )
            {
                try
                {
                    return base.ReadJson( reader,
                                          objectType,
                                          existingValue,
                                          serializer );
                }
                catch
                {
                    // Any failure in the base string-enum reading, such as an unknown name, gives
                    // End instead of an exception.
                    existingValue = TeachingTip.End;

                    return existingValue;
                }
            }
        }
    }
}
