/*
 * Parses a Munsell notation string into hue number, hue name, value and chroma using a regex,
 * converting numbers through the culture converter. The first match supplies the hue number and
 * its letters, and the next two matches supply value and chroma. For "5R 4/14" the matches are
 * "5R", "4" and "14", giving hue 5, hue name "R", value 4 and chroma 14.
 */
using System;
using System.Text.RegularExpressions;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class MunsellValueParser : IMunsellValueParser
    {
        private const string MunsellFormatPattern = @"(\d+\.?\d*)(\w*)";
        private readonly ICultureConverter _cultureConverter;

        public MunsellValueParser(ICultureConverter cultureConverter)
        {
            _cultureConverter = cultureConverter;
        }

        public void Parse(string stringValue, out double hue, out string hueName, out double value, out double chroma)
        {
            var match = Regex.Match(stringValue, MunsellFormatPattern);
            if (match.Success)
            {
                if (match.Groups.Count != 3)
                {
                    throw new FormatException("Invalid Munsell value specified.");
                }

                hue = _cultureConverter.ToDouble(match.Groups[1].Value);
                hueName = match.Groups[2].Value;
                match = match.NextMatch();
                value = _cultureConverter.ToDouble(match.Value);
                match = match.NextMatch();
                chroma = _cultureConverter.ToDouble(match.Value);
            }
            else
            {
                throw new FormatException("Invalid Munsell value specified.");
            }
        }
    }
}
