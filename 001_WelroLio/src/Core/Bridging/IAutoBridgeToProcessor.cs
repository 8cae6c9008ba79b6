/*
 * Declares applying auto bridge-to settings either to one palette or to the palettes of any number
 * of lists.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IAutoBridgeToProcessor
    {
        void ApplyAutoBridgeToSettings(params IList<Palette>[] paletteLists);
        void ApplyAutoBridgeToSettings(Palette palette);
    }
}
