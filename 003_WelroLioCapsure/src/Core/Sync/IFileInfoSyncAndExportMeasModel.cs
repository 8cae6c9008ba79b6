/*
 * Adds to the file-info sync base an export to the configured path and exposes the last exported
 * Palette.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoSyncAndExportMeasModel : IFileInfoSyncModelBase
    {
        void BeginExportToConfiguredPath( string deviceId, Action exportCompletedAction );
        Palette LastExportedPalette { get; }
    }
}
