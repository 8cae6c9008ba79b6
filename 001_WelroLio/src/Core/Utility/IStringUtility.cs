/*
 * Formats, parses and converts strings: wording chosen by count, high Unicode checks and ASCII
 * stripping, byte sizes, ints and doubles, hex, and text encodings.
 */
namespace WelroLio.Core.Utility
{
	public interface IStringUtility
	{
		string ChooseStringBasedOnCount(int count, string oneItemString, string multiItemString);
		bool ContainsHighUnicodeChars(string value);
		string StripNonLowAsciiChars(string value);
		string GetFormattedByteSize(long size);
		int ParseInt(string str);
		double ParseDouble(string str);
		int ParseHex(string hexString);
		/// <summary>
		/// isLittleEndian sets the byte order: bytes 01 02 read as 0x0201 (513) little-endian or
		/// 0x0102 (258) big-endian.
		/// </summary>
		int ParseHex(byte[] data, bool isLittleEndian);
		/// <summary>
		/// The default {0:X2} format writes two uppercase hex digits per value, so a byte of 10
		/// becomes 0A.
		/// </summary>
		string ConvertToHex(byte[] data, string hexFormatString = "{0:X2}");
		string ReverseHexString(string hexString);
		string ConvertAsciiBytes(byte[] data);
		string ConvertUtf8Bytes(byte[] data);
		string ConvertUnicodeBytes(byte[] data);
		byte[] ConvertToUtf8Bytes(string str);
	}
}
