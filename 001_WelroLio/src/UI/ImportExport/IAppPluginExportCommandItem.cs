/*
 * Extends the export command item with a settable display name and item type, and configures
 * export targets; export type and color space default to NotSet.
 */
using System;

using WelroLio.Core.ImportExport;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.ImportExport
{
    public interface IAppPluginExportCommandItem : IAppExportCommandItem
    {
        void ConfigureExportTargets(bool hasPaletteTargets, ColorExportTypes exportType = ColorExportTypes.NotSet, ColorSpaces colorSpace = ColorSpaces.NotSet);
        string DisplayName { get; set; }
        Type AppPluginExportCommandItemType { get; set; }       
    }
}
