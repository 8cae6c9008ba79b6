/*
 * Base payload for events that report a processed run of a palette's colours by first and last
 * index.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Events
{
    [IsImmutable]
    public abstract class ColorsProcessedEventPayload : PaletteEventPayloadBase
    {
        protected ColorsProcessedEventPayload(IPalette palette, int firstProcessedColorIndex, int lastProcessedColorIndex)
            : base(palette)
        {
            FirstProcessedColorIndex = firstProcessedColorIndex;
            LastProcessedColorIndex = lastProcessedColorIndex;
        }

        public int FirstProcessedColorIndex { get; private set; }
        public int LastProcessedColorIndex { get; private set; }

        public IList<IColor> GetProcessedColors()
        {
            // Reads the palette's colour list when called rather than when the event was made, so
            // colours added or moved in between change the result.
            return Palette.Colors.GetItemsAtRange(FirstProcessedColorIndex, LastProcessedColorIndex);
        }

        #region Overrides of Object

        public override string ToString()
        {
            return string.Format("Processed colors {0}-{1}", FirstProcessedColorIndex, LastProcessedColorIndex);
        }

        #endregion
    }
}
