/*
 * Event payload naming a palette and the index range of its colours that were just bridged; all
 * its behaviour comes from ColorsProcessedEventPayload.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;

namespace WelroLio.Core.Bridging
{
    [IsImmutable]
    public class ColorsBridgedEventPayload : ColorsProcessedEventPayload
    {
        public ColorsBridgedEventPayload(IPalette palette, int firstProcessedColorIndex, int lastProcessedColorIndex) 
            : base(palette, firstProcessedColorIndex, lastProcessedColorIndex)
        {
        }
    }
}
