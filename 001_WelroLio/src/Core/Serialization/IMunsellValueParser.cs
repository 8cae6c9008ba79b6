/*
 * Declares splitting a Munsell notation string into hue, hue name, value and chroma.
 */
namespace WelroLio.Core.Serialization
{
	public interface IMunsellValueParser
	{
		void Parse(string stringValue, out double hue, out string hueName, out double value, out double chroma);
	}
}
