/*
 * Analytics categories describing which kinds of characters a text contains.
 */
namespace Model.Analytics;

public enum TextCharactersCategory
{
	AsciiOnly,
	AsciiOrSpecial,
	AsciiOrEmoji
}
