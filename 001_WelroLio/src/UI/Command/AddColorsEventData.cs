using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Event data for ViewCommandParameterNames.AddColors event
    /// </summary>
    public class AddColorsEventData
    {
        /// <summary>
        /// Destination palette for color objects
        /// </summary>
        public Palette TargetPalette { get; set; }

        /// <summary>
        /// List of color objects to add
        /// </summary>
        public IList<Color> Colors { get; set; }

        /// <summary>
        /// Insert position in the destination palette. 
        /// </summary>
        public int AddPosition { get; set; }
    }
}
