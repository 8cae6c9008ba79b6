using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Event data for ViewCommandParameterNames.DeleteColors event
    /// </summary>
    public class DeleteColorsEventData
    {
        /// <summary>
        /// Color objects given by their index in palette have to be removed 
        /// </summary>
        public List<int> ColorIndexesToDelete { get; set; }

        /// <summary>
        /// Palette from those color objects have to be removed 
        /// </summary>
        public Palette Palette { get; set; }
    }
}
