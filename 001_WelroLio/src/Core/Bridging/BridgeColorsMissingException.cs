/*
 * Reports that colors of one palette have no match in a named bridge palette. It carries both a
 * readable message and the list itself for callers that need the actual colors.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
	public class BridgeColorsMissingException : ApplicationException
	{
		public BridgeColorsMissingException(string paletteName, string bridgePaletteName, List<Color> missingColors) : base(BuildMessage(paletteName, bridgePaletteName, missingColors))
		{
			_missingColors = missingColors;
		}

		private readonly List<Color> _missingColors;
		public List<Color> MissingColors
		{
			get { return _missingColors; }
		}

		/// <summary>
		/// The message is a header line naming both palettes, then one line per missing color name;
		/// an empty list yields the header alone.
		/// </summary>
		private static string BuildMessage(string paletteName, string bridgePaletteName, IEnumerable<Color> missingColors)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("The following colors from palette [{0}] were not found in bridge palette [{1}]:{2}", paletteName, bridgePaletteName, Environment.NewLine);
			foreach (var missingColor in missingColors)
			{
				sb.Append(missingColor.Name + Environment.NewLine);
			}
			return sb.ToString();
		}
	}
}
