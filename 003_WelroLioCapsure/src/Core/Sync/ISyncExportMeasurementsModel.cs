/*
 * Declares measurement export for a device. It can examine the device's measurement fan decks and
 * export either to the configured path or to an explicit file path. It also publishes the last
 * exported Palette with an update event and a busy flag.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncExportMeasurementsModel
    {
        event Action LastExportedPaletteUpdated;
        void ExamineMeasurementFanDecks( string deviceId, Action endAction );
        bool IsExportingMeasurements { get; }
        void BeginExportToConfiguredPath( string deviceId, Action exportCompletedAction );
        void BeginExport( string deviceId, string exportFilePath, Action exportCompletedAction );
        Palette LastExportedPalette { get; }
    }
}
