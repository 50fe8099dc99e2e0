using System.Collections.Generic;
using System.Linq;
using Model.Analytics;

namespace Model.Utils;

public class StringUtils
{
    private const char ZeroWidthJoiner = '\u200D';

    /// <summary>
    /// Determines whether the text contains only ASCII, or also emojis or other special characters.
    /// </summary>
    /// <param name="text">the text to check</param>
    /// <returns>the category of characters found in the text</returns>
    public static TextCharactersCategory GetTextCharactersCategory(string text)
    {
        HasEmojiOrSpecialCharacters(text, out var emojis, out var specialCharacters, true);
        var category = TextCharactersCategory.AsciiOnly;
        // Special characters take precedence, so text holding both emojis and special characters
        // counts as special.
        if (specialCharacters.Any())
        {
            category = TextCharactersCategory.AsciiOrSpecial;
            return category;
        }

        if (emojis.Any())
        {
            category = TextCharactersCategory.AsciiOrEmoji;
        }

        return category;
    }

    /// <summary>
    /// Collects the emojis and the non-ASCII, non-whitespace characters of the text.
    /// </summary>
    /// <param name="text">the text to check</param>
    /// <param name="emojis">the emojis found</param>
    /// <param name="specialCharacters">the special characters found</param>
    /// <param name="ignoreZeroWidthJoiner">whether a zero width joiner is not counted as a special character</param>
    /// <returns>true if any emoji or special character was found</returns>
    public static bool HasEmojiOrSpecialCharacters(string? text, out IList<string> emojis,
        out IList<string> specialCharacters, bool ignoreZeroWidthJoiner)
    {
        emojis = new List<string>();
        specialCharacters = new List<string>();
        if (string.IsNullOrEmpty(text)) return false;

        var found = false;
        for (var i = 0; i < text.Length; i++)
        {
            // A surrogate pair is classified as one code point, so characters above U+FFFF are
            // never split into halves.
            if (char.IsSurrogatePair(text, i))
            {
                var codePoint = char.ConvertToUtf32(text, i);
                var pair = text.Substring(i, 2);
                if (IsEmoji(codePoint))
                {
                    emojis.Add(pair);
                    found = true;
                }
                else if (!IsAsciiOrWhitespace(codePoint))
                {
                    specialCharacters.Add(pair);
                    found = true;
                }

                // Skips the low surrogate that was consumed together with the high one.
                i++;
                continue;
            }

            var character = text[i];
            // A lone surrogate or a BMP symbol such as U+2600 is checked by its own UTF-16 value.
            if (IsEmoji(character))
            {
                emojis.Add(character.ToString());
                found = true;
            }
            else if (!(character <= 127 || char.IsWhiteSpace(character)) && !(ignoreZeroWidthJoiner && character == ZeroWidthJoiner))
            {
                specialCharacters.Add(character.ToString());
                found = true;
            }
        }

        return found;
    }

    /// <summary>
    /// Replaces the last colon-separated part of the address with the given port.
    /// </summary>
    public static string ReplacePort(string address, int port)
    {
        // Splitting on every colon means an IPv6 address keeps all its groups and only the last
        // one changes; with no colon at all, the whole string becomes the port.
        var parts = address.Split(':');
        parts[parts.Length - 1] = port.ToString();
        return string.Join(':', parts);
    }

    private static bool IsEmoji(int codePoint)
    {
        // The last range holds variation selectors, so U+FE0F after a symbol also counts as an
        // emoji.
        return (codePoint >= 0x1F600 && codePoint <= 0x1F64F)
               || (codePoint >= 0x1F300 && codePoint <= 0x1F5FF)
               || (codePoint >= 0x1F680 && codePoint <= 0x1F6FF)
               || (codePoint >= 0x1F900 && codePoint <= 0x1F9FF)
               || (codePoint >= 0x2600 && codePoint <= 0x26FF)
               || (codePoint >= 0x2700 && codePoint <= 0x27BF)
               || (codePoint >= 0xFE00 && codePoint <= 0xFE0F);
    }

    private static bool IsAsciiOrWhitespace(int codePoint)
    {
        // For example, U+00A0 is non-ASCII but whitespace, so it is not counted as special.
        return codePoint <= 127 || char.IsWhiteSpace(char.ConvertFromUtf32(codePoint), 0);
    }
}
