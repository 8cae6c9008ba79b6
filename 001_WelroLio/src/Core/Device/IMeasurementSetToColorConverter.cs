/*
 * Turns a device measurement set into app colors, using the device model number, a UV filter
 * condition and whether mismatched measurements are dropped.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    public interface IMeasurementSetToColorConverter
    {
        IList<IColor> Convert(IXRMeasurementSetWrapper measurementSet, string deviceModelNumber, bool shouldDiscardMismatchMeasurements, MeasurementUVFilters mCondition);
    }
}
