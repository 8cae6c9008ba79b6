/*
 * Converts a device measurement set to colors, using a custom converter plugin when one is loaded
 * and the built-in converter otherwise. BeginConvert starts the conversion and calls endAction
 * when it is done. The caller then reads the colors from LastConvertedColors, which reads from
 * whichever converter handled the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using XRite.DeviceServices;

namespace WelroLio.Core.Device {
   [InjectedSingleton]
   public class MeasurementSetConverter : IMeasurementSetConverter {
      private readonly IMeasurementSetToColorConverter _measurementSetToColorConverter;
      private readonly IDelegateHelperWrapper _delegateHelper;
      private readonly ICustomMeasurementSetConverter _customMeasurementSetConverter;
      /// <summary>
      /// Holds the result of the built-in conversion only; it is null until the first conversion
      /// runs.
      /// </summary>
      private IList<Color> _lastConvertedColors;

      public MeasurementSetConverter(IMeasurementSetToColorConverter measurementSetToColorConverter, IAppPluginLoader appPluginLoader, IDelegateHelperWrapper delegateHelper) {
         _measurementSetToColorConverter = measurementSetToColorConverter;
         _delegateHelper = delegateHelper;
         // A null result means no plugin is loaded; the choice is fixed for this singleton's
         // lifetime.
         _customMeasurementSetConverter = appPluginLoader.LoadSingleOptionalPluginInstance<ICustomMeasurementSetConverter>();
      }

      public void BeginConvert(IXRMeasurementSetWrapper measurementSet, IDeviceInfo deviceInfo, Action endAction) {
         if (_customMeasurementSetConverter == null) {
            // The built-in path is synchronous, with no UV filter set.
            IList<Color> convertedColors = _measurementSetToColorConverter.Convert(measurementSet, deviceInfo.ModelNumber, false, MeasurementUVFilters.NotSet).Cast<Color>().ToList();
            LastConvertedColors = convertedColors;
            // endAction runs only after the colors are stored, so a callback that reads
            // LastConvertedColors sees the new result.
            _delegateHelper.Invoke(endAction);
            return;
         }
         // With a plugin, the plugin decides when endAction runs, and it holds the result.
         _customMeasurementSetConverter.BeginConvert(measurementSet, deviceInfo, endAction);
      }

      public IList<Color> LastConvertedColors {
         get {
            // Reads from the same converter that BeginConvert chose, so the result always matches
            // the path that ran.
            return _customMeasurementSetConverter != null ? _customMeasurementSetConverter.LastConvertedColors : _lastConvertedColors;
         }
         private set { _lastConvertedColors = value; }
      }
   }
}
