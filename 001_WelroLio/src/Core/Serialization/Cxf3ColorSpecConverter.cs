/*
 * Translates colour specifications in both directions between CXF v3 ColorSpecification elements
 * and IlluminantColor objects. On import, ConvertToIlluminant maps the tristimulus illuminant and
 * observer to enum values. It then copies the measurement spec into nested attribute dictionaries
 * under fixed key names. On export, ConvertToCxfColorSpecification reads those same keys back,
 * filling in fallback values where keys are absent. ConvertToDeviceIlluminant builds a CXF element
 * for an instrument in memory and routes it through the import path, so device illuminants carry
 * the same attribute layout as loaded ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using Illuminant = com.colorexchangeformat.v3.Illuminant;
using ObserverTypes = WelroLio.Core.ColorObjects.ObserverTypes;

namespace WelroLio.Core.Serialization
{
    using Device = com.colorexchangeformat.v3.Device;

    /// <summary>
    /// Stateless converter: every method works only on its arguments plus the constants below, so
    /// one shared instance can serve all callers. Each CXF child element is checked before it is
    /// assigned to its parent, building the tree from the leaves up.
    /// </summary>
    [InjectedSingleton]
    public class Cxf3ColorSpecConverter : Cxf3BaseConverter, ICxf3ColorSpecConverter
    {
        #region ColorSpecificationAttributes class

        /// <summary>
        /// Key names for the attribute tree shared by import and export. The tree has
        /// TristimulusSpec holding Method, and MeasurementSpec holding MeasurementType,
        /// GeometryChoice, WavelengthRange and Device. GeometryChoice holds exactly one of
        /// SphereGeometry, SingleAngle or UnknownGeometry. Renaming a key breaks the round trip for
        /// attributes already stored under the old name.
        /// </summary>
        private static class ColorSpecificationAttributes
        {
            public const string TristimulusSpec = @"TristimulusSpec";
            public const string Method = @"Method";
            public const string MeasurementSpec = @"MeasurementSpec";
            public const string MeasurementType = @"MeasurementType";
            public const string GeometryChoice = @"GeometryChoice";
            public const string SingleAngle = @"SingleAngle";
            public const string SingleAngleConfiguration = @"SingleAngleConfiguration";
            public const string IlluminationAngle = @"IlluminationAngle";
            public const string MeasurementAngle = @"MeasurementAngle";
            public const string SphereGeometry = @"SphereGeometry";
            public const string UnknownGeometry = @"UnknownGeometry";
            public const string WavelengthRange = @"WavelengthRange";
            public const string StartWL = @"StartWL";
            public const string Increment = @"Increment";
            /// <summary>
            /// Used both as the key of the Device sub-dictionary and, via
            /// ConvertToCxfMeasurementSpec, to look that sub-dictionary up again.
            /// </summary>
            public const string Device = @"Device";
            public const string DeviceClass = @"DeviceClass";
            public const string DeviceFilter = @"DeviceFilter";
            public const string DeviceFilterType = @"DeviceFilterType";
            public const string FilterDescription = @"FilterDescription";
            public const string FilterPosition = @"FilterPosition";
            /// <summary>
            /// Serves twice: as the key of the illumination sub-dictionary inside Device, and as
            /// the key of the illumination value inside that same sub-dictionary.
            /// </summary>
            public const string DeviceIllumination = @"DeviceIllumination";
            public const string CustomType = @"CustomType";
            public const string DevicePolarization = @"DevicePolarization";
            public const string Manufacturer = @"Manufacturer";
            public const string Model = @"Model";
            public const string SerialNumber = @"SerialNumber";
        }

        #endregion

        /// <summary>
        /// Matches the leading text of CxfDeviceColorSpecIdFormat below.
        /// </summary>
        public const string ColorSpecificationPrefix = @"CS";
        /// <summary>
        /// Id for device-generated specifications, model then serial number. For example, model
        /// "X1" with serial "42" gives "CS-X1.42".
        /// </summary>
        private const string CxfDeviceColorSpecIdFormat = @"CS-{0}.{1}";
        /// <summary>
        /// Manufacturer written into every specification built by ConvertToDeviceIlluminant.
        /// </summary>
        private const string DeviceManufacturerName = @"AlraLio";

        #region ICxf3ColorSpecConverter Members
        /// <summary>
        /// Builds an IlluminantColor named after the CXF Id. With a tristimulus spec, the known
        /// illuminant and observer are mapped to enum values and Method is kept under
        /// TristimulusSpec. Without one, both types are NotSet. The measurement spec is converted
        /// in either case.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:Validate arguments of public methods", MessageId = "0")]
        public IlluminantColor ConvertToIlluminant(ColorSpecification cxfColorSpec)
        {
            // The Id becomes the IlluminantColor name, which ConvertToIlluminantDictionary later
            // uses as the dictionary key.
            var illuminantName = cxfColorSpec.Id;
            IlluminantColor illuminant;
            if (cxfColorSpec.isset_TristimulusSpec())
            {
                var tristimulusSpec = cxfColorSpec.TristimulusSpec;
                var cxfIlluminant = tristimulusSpec.anon_Illuminant;
                // The anonymous illuminant is a choice between a known illuminant and a custom
                // one. Only the known branch is converted; other choices throw
                // ArgumentOutOfRangeException.
                switch (cxfIlluminant.getchosen())
                {
                    case anon_Illuminant.elmx_chosen.k_Illuminant:
                        // Throws ArgumentOutOfRangeException for any CXF illuminant value without
                        // a case in the mapping below.
                        var illuminantType = ConvertCxfEnumToIlluminantType(cxfIlluminant.Illuminant.getenum_Illuminant());
                        var observerType = ConvertCxfEnumToObserver(tristimulusSpec.Observer.getenum_Observer());
                        illuminant = new IlluminantColor(illuminantName, illuminantType, observerType);
                        // Creates the nested TristimulusSpec dictionary first and fetches it back,
                        // so Method lands inside it rather than at the top level.
                        illuminant.Attributes.Add(ColorSpecificationAttributes.TristimulusSpec, new AttributeDictionary());
                        var tristimulusSpecAtts = illuminant.Attributes.GetAttributes(ColorSpecificationAttributes.TristimulusSpec);
                        tristimulusSpecAtts.Add(ColorSpecificationAttributes.Method, tristimulusSpec.Method);
                        break;
                    case anon_Illuminant.elmx_chosen.k_CustomIlluminant:
                        throw new ArgumentOutOfRangeException(@"cxfColorSpec", @"Add support for this");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // With no tristimulus spec, neither type is known. ConvertToCxfColorSpecification
                // treats NotSet as "write no TristimulusSpec", so this case round-trips.
                illuminant = new IlluminantColor(illuminantName, IlluminantTypes.NotSet, ObserverTypes.NotSet);
            }

            // Runs for both branches, after the illuminant exists, because the attributes are
            // attached to that object.
            ConvertCxfMeasurementSpecToAttributes(cxfColorSpec, illuminant);
            return illuminant;
        }

        /// <summary>
        /// Copies the CXF measurement spec into a MeasurementSpec attribute dictionary on the given
        /// container. Required parts are copied directly; optional parts are copied only when their
        /// isset check passes.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:Validate arguments of public methods", MessageId = "1")]
        private static void ConvertCxfMeasurementSpecToAttributes(ColorSpecification cxfColorSpec, IAttributeContainer illuminant)
        {
            // Read without an isset check, so callers are expected to supply a spec that carries a
            // MeasurementSpec. ConvertToDeviceIlluminant always assigns one.
            var cxfMeasurementSpec = cxfColorSpec.MeasurementSpec;
            var measurementSpec = illuminant.Attributes.AddAndGet(ColorSpecificationAttributes.MeasurementSpec, new AttributeDictionary());
            measurementSpec.Add(ColorSpecificationAttributes.MeasurementType, cxfMeasurementSpec.MeasurementType);
            var cxfGeometryChoice = cxfMeasurementSpec.GeometryChoice;
            var geometryChoice = measurementSpec.AddAndGet(ColorSpecificationAttributes.GeometryChoice, new AttributeDictionary());
            // Exactly one geometry key is written under GeometryChoice.
            // ConvertAttributesToCxfMeasurementSpec relies on this to decide which geometry to
            // rebuild. Any other chosen value throws.
            switch (cxfGeometryChoice.getchosen())
            {
                case GeometryChoiceType.elmx_chosen.k_SphereGeometry: //sphere
                    geometryChoice.Add(ColorSpecificationAttributes.SphereGeometry, cxfGeometryChoice.SphereGeometry);
                    break;
                case GeometryChoiceType.elmx_chosen.k_SingleAngle: //singleangle
                    var singleAngleTypeCxf = cxfGeometryChoice.SingleAngle;
                    // Single-angle geometry is the only one stored as its own sub-dictionary,
                    // holding the configuration and both angles.
                    var singleAngle = geometryChoice.AddAndGet(ColorSpecificationAttributes.SingleAngle, new AttributeDictionary());
                    singleAngle.Add(ColorSpecificationAttributes.SingleAngleConfiguration, singleAngleTypeCxf.SingleAngleConfiguration);
                    singleAngle.Add(ColorSpecificationAttributes.IlluminationAngle, singleAngleTypeCxf.IlluminationAngle);
                    singleAngle.Add(ColorSpecificationAttributes.MeasurementAngle, singleAngleTypeCxf.MeasurementAngle);
                    break;
                case GeometryChoiceType.elmx_chosen.k_UnknownGeometry: //unknown
                    geometryChoice.Add(ColorSpecificationAttributes.UnknownGeometry, cxfGeometryChoice.UnknownGeometry);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            //Wavelength Range
            if (cxfMeasurementSpec.isset_WavelengthRange())
            {
                // Added and then fetched back so StartWL and Increment go into the nested
                // dictionary.
                measurementSpec.Add(ColorSpecificationAttributes.WavelengthRange, new AttributeDictionary());
                var wavelengthRange = measurementSpec.GetAttributes(ColorSpecificationAttributes.WavelengthRange);
                var wavelengthRangeCxf = cxfMeasurementSpec.WavelengthRange;
                wavelengthRange.Add(ColorSpecificationAttributes.StartWL, wavelengthRangeCxf.StartWL);
                wavelengthRange.Add(ColorSpecificationAttributes.Increment, wavelengthRangeCxf.Increment);
            }

            //Device
            if (cxfMeasurementSpec.isset_Device())
            {
                measurementSpec.Add(ColorSpecificationAttributes.Device, new AttributeDictionary());
                var device = measurementSpec.GetAttributes(ColorSpecificationAttributes.Device);
                var deviceCxf = cxfMeasurementSpec.Device;
                // isset_DeviceClass is passed as a method group rather than called, so AddIf
                // receives the check itself along with the value.
                device.AddIf(deviceCxf.isset_DeviceClass, ColorSpecificationAttributes.DeviceClass, deviceCxf.DeviceClass);

                //DeviceFilter
                if (deviceCxf.isset_DeviceFilter())
                {
                    var deviceFilterCxf = deviceCxf.DeviceFilter;
                    var deviceFilter = device.AddAndGet(ColorSpecificationAttributes.DeviceFilter, new AttributeDictionary());
                    // DeviceFilterType is copied without a check, while description and position
                    // depend on their isset flags.
                    deviceFilter.Add(ColorSpecificationAttributes.DeviceFilterType, deviceFilterCxf.DeviceFilterType);
                    deviceFilter.AddIf(deviceFilterCxf.isset_FilterDescription, ColorSpecificationAttributes.FilterDescription, deviceFilterCxf.FilterDescription);
                    deviceFilter.AddIf(deviceFilterCxf.isset_FilterPosition, ColorSpecificationAttributes.FilterPosition, deviceFilterCxf.FilterPosition);
                }

                //Device Illumination
                if (deviceCxf.isset_DeviceIllumination())
                {
                    var deviceIlluminationCxf = deviceCxf.DeviceIllumination;
                    var deviceIllumination = device.AddAndGet(ColorSpecificationAttributes.DeviceIllumination, new AttributeDictionary());
                    deviceIllumination.AddIf(deviceIlluminationCxf.isset_CustomType, ColorSpecificationAttributes.CustomType, deviceIlluminationCxf.CustomType);
                    // Stored under the same key name as its parent dictionary, so the illumination
                    // value sits at Device → DeviceIllumination → DeviceIllumination.
                    deviceIllumination.Add(ColorSpecificationAttributes.DeviceIllumination, deviceIlluminationCxf.DeviceIllumination);
                }

                device.AddIf(deviceCxf.isset_DevicePolarization, ColorSpecificationAttributes.DevicePolarization, deviceCxf.DevicePolarization);
                device.AddIf(deviceCxf.isset_Manufacturer, ColorSpecificationAttributes.Manufacturer, deviceCxf.Manufacturer);
                device.AddIf(deviceCxf.isset_Model, ColorSpecificationAttributes.Model, deviceCxf.Model);
                device.AddIf(deviceCxf.isset_SerialNumber, ColorSpecificationAttributes.SerialNumber, deviceCxf.SerialNumber);
            }
        }

        /// <summary>
        /// One-to-one mapping from CXF illuminant enum values to IlluminantTypes, including Custom.
        /// Any value not listed throws ArgumentOutOfRangeException. ConvertIlluminantTypeCxfEnum
        /// below is its inverse and must be kept in step with it.
        /// </summary>
        private static IlluminantTypes ConvertCxfEnumToIlluminantType(Illuminant.Eenum_Illuminant cxfIlluminant)
        {
            switch (cxfIlluminant)
            {
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__A:
                    return IlluminantTypes.A;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__B:
                    return IlluminantTypes.B;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__C:
                    return IlluminantTypes.C;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_50:
                    return IlluminantTypes.D50;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_55:
                    return IlluminantTypes.D55;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_60:
                    return IlluminantTypes.D60;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_65:
                    return IlluminantTypes.D65;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_75:
                    return IlluminantTypes.D75;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__E:
                    return IlluminantTypes.E;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_2:
                    return IlluminantTypes.F2;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_3:
                    return IlluminantTypes.F3;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_7:
                    return IlluminantTypes.F7;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_9:
                    return IlluminantTypes.F9;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_10:
                    return IlluminantTypes.F10;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_11:
                    return IlluminantTypes.F11;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_12:
                    return IlluminantTypes.F12;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__9300:
                    return IlluminantTypes._9300;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__TL_84:
                    return IlluminantTypes.TL84;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__TL_83:
                    return IlluminantTypes.TL83;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_30:
                    return IlluminantTypes.UL30;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_35:
                    return IlluminantTypes.UL35;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_50:
                    return IlluminantTypes.UL50;
                case Illuminant.Eenum_Illuminant.Eenum_Illuminant__Custom:
                    return IlluminantTypes.Custom;
                default:
                    throw new ArgumentOutOfRangeException(@"cxfIlluminant");
            }
        }

        /// <summary>
        /// Maps the three CXF observer values (Two, Ten, Custom_CMF) to ObserverTypes. Any other
        /// value throws. It is the inverse of ConvertObserverToCxfEnum.
        /// </summary>
        private static ObserverTypes ConvertCxfEnumToObserver(Observer.Eenum_Observer cxfObserver)
        {
            switch (cxfObserver)
            {
                case Observer.Eenum_Observer.Eenum_Observer__Two:
                    return ObserverTypes.Two;
                case Observer.Eenum_Observer.Eenum_Observer__Ten:
                    return ObserverTypes.Ten;
                case Observer.Eenum_Observer.Eenum_Observer__Custom_CMF:
                    return ObserverTypes.Custom_CMF;
                default:
                    throw new ArgumentOutOfRangeException(@"cxfObserver");
            }
        }

        /// <summary>
        /// Converts every ColorSpecification in the resources and keys each result by its Name. A
        /// missing collection, like an empty one, yields an empty dictionary rather than null.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:Validate arguments of public methods", MessageId = "0")]
        public Dictionary<string, IlluminantColor> ConvertToIlluminantDictionary(Resources cxfResources)
        {
            var illuminantColorDictionary = new Dictionary<string, IlluminantColor>();
            if (!cxfResources.isset_ColorSpecificationCollection())
            {
                return illuminantColorDictionary;
            }

            var colorSpecCollection = cxfResources.ColorSpecificationCollection;
            // The CXF collection is indexed with uint, so the counter matches
            // size_ColorSpecification. A size of 0 skips the loop.
            for (uint i = 0; i < colorSpecCollection.size_ColorSpecification(); i++)
            {
                var cxfColorSpec = colorSpecCollection.get_ColorSpecification(i);
                var illuminant = ConvertToIlluminant(cxfColorSpec);
                // Dictionary.Add throws ArgumentException if two specifications produce the same
                // name. One conversion failure, whether a duplicate or an unmapped enum, aborts
                // the whole dictionary.
                illuminantColorDictionary.Add(illuminant.Name, illuminant);
            }

            return illuminantColorDictionary;
        }

        /// <summary>
        /// Describes an instrument as a CXF spec: colour measurement, regular single-angle geometry
        /// with illumination at 45 and measurement at 0, and a device with the manufacturer
        /// constant, model and serial. There is no tristimulus spec, so the result has NotSet
        /// illuminant and observer.
        /// </summary>
        public IlluminantColor ConvertToDeviceIlluminant(string deviceModelNumber, string deviceSerialNumber)
        {
            var cxfColorSpec = new ColorSpecification();
            // For example, model "X1" and serial "42" give the Id and the resulting illuminant
            // name "CS-X1.42".
            AssertNoLmxError(cxfColorSpec.set_Id(string.Format(CxfDeviceColorSpecIdFormat, deviceModelNumber, deviceSerialNumber)));

            var cxfMeasurementSpec = new MeasurementSpec();
            cxfMeasurementSpec.setenum_MeasurementType(MeasurementSpec.Eenum_MeasurementType.Eenum_MeasurementType__ColorMeasurement);
            var cxfGeometryChoice = new GeometryChoice();
            var cxfSingleAngle = new SingleAngleType();
            cxfSingleAngle.setenum_SingleAngleConfiguration(SingleAngleType.Eenum_SingleAngleConfiguration.Eenum_SingleAngleConfiguration__Regular);
            // These 45 and 0 angles match the fallbacks ConvertAttributesToCxfMeasurementSpec
            // passes when single-angle attributes are missing.
            AssertNoLmxError(cxfSingleAngle.set_IlluminationAngle(45));
            AssertNoLmxError(cxfSingleAngle.set_MeasurementAngle(0));
            AssertObjectIsValid(cxfSingleAngle.is_occurs_ok());
            // The single angle is checked before it is placed in the geometry choice, and the
            // choice is checked before it goes into the measurement spec. Each parent is assembled
            // only from checked children.
            cxfGeometryChoice.assign_SingleAngle(cxfSingleAngle);
            AssertObjectIsValid(cxfGeometryChoice.is_occurs_ok());
            cxfMeasurementSpec.assign_GeometryChoice(cxfGeometryChoice);
            var cxfDevice = new Device();
            AssertNoLmxError(cxfDevice.set_Manufacturer(DeviceManufacturerName));
            AssertNoLmxError(cxfDevice.set_Model(deviceModelNumber));
            AssertNoLmxError(cxfDevice.set_SerialNumber(deviceSerialNumber));
            AssertObjectIsValid(cxfDevice.is_occurs_ok());
            cxfMeasurementSpec.assign_Device(cxfDevice);
            AssertObjectIsValid(cxfMeasurementSpec.is_occurs_ok());
            cxfColorSpec.assign_MeasurementSpec(cxfMeasurementSpec);
            AssertObjectIsValid(cxfColorSpec.is_occurs_ok());

            // Reusing the import path gives device illuminants the same MeasurementSpec attribute
            // tree as loaded ones, so they export through ConvertToCxfColorSpecification in the
            // same way.
            var illuminantColor = ConvertToIlluminant(cxfColorSpec);
            return illuminantColor;
        }

        /// <summary>
        /// Builds a CXF ColorSpecification from an illuminant: the Id from its name, an optional
        /// tristimulus spec, then the measurement spec rebuilt from its attributes.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:Validate arguments of public methods")]
        public ColorSpecification ConvertToCxfColorSpecification(IlluminantColor illuminant)
        {
            var cxfColorSpec = new ColorSpecification();
            AssertNoLmxError(cxfColorSpec.set_Id(illuminant.Name));
            // NotSet and Spectral produce no TristimulusSpec. They have no case in
            // ConvertIlluminantTypeCxfEnum and would throw there, so they must be caught here
            // first.
            switch (illuminant.IlluminantType)
            {
                case IlluminantTypes.NotSet:
                    break;
                case IlluminantTypes.Spectral:
                    break;
                default:
                    var cxfTristimulusSpec = new TristimulusSpec();
                    var cxfIlluminant = new anon_Illuminant();
                    var cxfKnownIlluminant = new Illuminant();
                    // Any IlluminantTypes value not listed in ConvertIlluminantTypeCxfEnum throws
                    // ArgumentOutOfRangeException at this point. The same applies to observers
                    // without a case in ConvertObserverToCxfEnum on the observer line below.
                    cxfKnownIlluminant.setenum_Illuminant(ConvertIlluminantTypeCxfEnum(illuminant.IlluminantType));
                    AssertObjectIsValid(cxfKnownIlluminant.is_occurs_ok());
                    cxfIlluminant.assign_Illuminant(cxfKnownIlluminant);
                    AssertObjectIsValid(cxfIlluminant.is_occurs_ok());
                    cxfTristimulusSpec.assign_anon_Illuminant(cxfIlluminant);
                    var cxfObserver = new Observer();
                    cxfObserver.setenum_Observer(ConvertObserverToCxfEnum(illuminant.Observer));
                    AssertObjectIsValid(cxfObserver.is_occurs_ok());
                    cxfTristimulusSpec.assign_Observer(cxfObserver);

                    // Looks up the TristimulusSpec sub-dictionary written on import. An illuminant
                    // built in code may lack that sub-dictionary.
                    var tristimulusSpecAttributes = illuminant.Attributes.GetAttributesOrDefault(ColorSpecificationAttributes.TristimulusSpec);
                    // Passes the Method key, RandomReflectance as the fallback, and both the raw
                    // setter and the enum setter, so the stored Method value can be applied to the
                    // new element.
                    SetEnumFromDictionaryOrDefault<TristimulusSpec.Eenum_Method>(tristimulusSpecAttributes, ColorSpecificationAttributes.Method, TristimulusSpec.Eenum_Method.Eenum_Method__RandomReflectance, cxfTristimulusSpec.set_Method, cxfTristimulusSpec.setenum_Method);
                    AssertObjectIsValid(cxfTristimulusSpec.is_occurs_ok());
                    cxfColorSpec.assign_TristimulusSpec(cxfTristimulusSpec);
                    break;
            }
            // The measurement spec is written for every illuminant, including NotSet and Spectral
            // ones that have no tristimulus spec.
            ConvertAttributesToCxfMeasurementSpec(illuminant, cxfColorSpec);
            AssertObjectIsValid(cxfColorSpec.is_occurs_ok());
            return cxfColorSpec;
        }

        /// <summary>
        /// Inverse of ConvertCxfEnumToIlluminantType. NotSet and Spectral have no case and throw,
        /// which is why ConvertToCxfColorSpecification filters them out before calling this.
        /// </summary>
        private static Illuminant.Eenum_Illuminant ConvertIlluminantTypeCxfEnum(IlluminantTypes illuminantType)
        {
            switch (illuminantType)
            {
                case IlluminantTypes.A:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__A;
                case IlluminantTypes.B:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__B;
                case IlluminantTypes.C:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__C;
                case IlluminantTypes.D50:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_50;
                case IlluminantTypes.D55:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_55;
                case IlluminantTypes.D60:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_60;
                case IlluminantTypes.D65:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_65;
                case IlluminantTypes.D75:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__D_75;
                case IlluminantTypes.E:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__E;
                case IlluminantTypes.F2:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_2;
                case IlluminantTypes.F3:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_3;
                case IlluminantTypes.F7:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_7;
                case IlluminantTypes.F9:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_9;
                case IlluminantTypes.F10:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_10;
                case IlluminantTypes.F11:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_11;
                case IlluminantTypes.F12:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__F_12;
                case IlluminantTypes._9300:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__9300;
                case IlluminantTypes.TL84:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__TL_84;
                case IlluminantTypes.TL83:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__TL_83;
                case IlluminantTypes.UL30:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_30;
                case IlluminantTypes.UL35:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_35;
                case IlluminantTypes.UL50:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__UL_50;
                case IlluminantTypes.Custom:
                    return Illuminant.Eenum_Illuminant.Eenum_Illuminant__Custom;
                default:
                    throw new ArgumentOutOfRangeException(@"illuminantType");
            }
        }

        /// <summary>
        /// Inverse of ConvertCxfEnumToObserver. NotSet has no case and throws, so an illuminant
        /// with a known illuminant type but an unset observer cannot be exported.
        /// </summary>
        private static Observer.Eenum_Observer ConvertObserverToCxfEnum(ObserverTypes observer)
        {
            switch (observer)
            {
                case ObserverTypes.Two:
                    return Observer.Eenum_Observer.Eenum_Observer__Two;
                case ObserverTypes.Ten:
                    return Observer.Eenum_Observer.Eenum_Observer__Ten;
                case ObserverTypes.Custom_CMF:
                    return Observer.Eenum_Observer.Eenum_Observer__Custom_CMF;
                default:
                    throw new ArgumentOutOfRangeException(@"observer");
            }
        }

        /// <summary>
        /// Rebuilds the CXF measurement spec from the MeasurementSpec attribute tree written by
        /// ConvertCxfMeasurementSpecToAttributes. Optional parts are emitted only when their
        /// sub-dictionary exists. Required parts take fallbacks: Unknown measurement type and
        /// single-angle Regular 45/0 geometry.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:Validate arguments of public methods", MessageId = "0")]
        private static void ConvertAttributesToCxfMeasurementSpec(IAttributeContainer illuminant, ColorSpecification cxfColorSpec)
        {
            var cxfMeasurementSpec = new MeasurementSpec();
            var illuminantAttributes = illuminant.Attributes.GetAttributesOrDefault(ColorSpecificationAttributes.MeasurementSpec);

            // Unknown is passed as the fallback measurement type, alongside the raw and enum
            // setters.
            SetEnumFromDictionaryOrDefault<MeasurementSpec.Eenum_MeasurementType>(illuminantAttributes, ColorSpecificationAttributes.MeasurementType, MeasurementSpec.Eenum_MeasurementType.Eenum_MeasurementType__Unknown, cxfMeasurementSpec.set_MeasurementType, cxfMeasurementSpec.setenum_MeasurementType);

            //geometry
            var cxfGeometryChoice = new GeometryChoice();
            var geometryChoiceAttributes = illuminantAttributes.GetAttributesOrDefault(ColorSpecificationAttributes.GeometryChoice);
            // Geometry is chosen by which key is present: sphere first, then unknown, otherwise
            // single angle. A dictionary with no geometry key at all, such as one on an illuminant
            // built in code, therefore exports as single angle.
            if (geometryChoiceAttributes.ContainsKey(ColorSpecificationAttributes.SphereGeometry))
            {
                AssertNoLmxError(cxfGeometryChoice.set_SphereGeometry(geometryChoiceAttributes.GetString(ColorSpecificationAttributes.SphereGeometry)));
            }
            else if (geometryChoiceAttributes.ContainsKey(ColorSpecificationAttributes.UnknownGeometry))
            {
                AssertNoLmxError(cxfGeometryChoice.set_UnknownGeometry(geometryChoiceAttributes.GetString(ColorSpecificationAttributes.UnknownGeometry)));
            }
            else { //singleangle
                var cxfSingleAngle = new SingleAngleType();
                var singleAngleAttributes = geometryChoiceAttributes.GetAttributesOrDefault(ColorSpecificationAttributes.SingleAngle);
                // Regular, 45 and 0 are passed as fallbacks. These equal the values
                // ConvertToDeviceIlluminant sets, so a device illuminant exports the same geometry
                // either way.
                SetEnumFromDictionaryOrDefault<SingleAngleType.Eenum_SingleAngleConfiguration>(singleAngleAttributes, ColorSpecificationAttributes.SingleAngleConfiguration, SingleAngleType.Eenum_SingleAngleConfiguration.Eenum_SingleAngleConfiguration__Regular, cxfSingleAngle.set_SingleAngleConfiguration, cxfSingleAngle.setenum_SingleAngleConfiguration);
                SetValueFromDictionaryOrDefault(singleAngleAttributes, ColorSpecificationAttributes.IlluminationAngle, 45d, cxfSingleAngle.set_IlluminationAngle);
                SetValueFromDictionaryOrDefault(singleAngleAttributes, ColorSpecificationAttributes.MeasurementAngle, 0d, cxfSingleAngle.set_MeasurementAngle);
                AssertObjectIsValid(cxfSingleAngle.is_occurs_ok());
                cxfGeometryChoice.assign_SingleAngle(cxfSingleAngle);
            }
            AssertObjectIsValid(cxfGeometryChoice.is_occurs_ok());
            cxfMeasurementSpec.assign_GeometryChoice(cxfGeometryChoice);

            // Wavelength range is written only when the sub-dictionary exists, mirroring the isset
            // check on import. StartWL is read as ushort and Increment as short.
            if (illuminantAttributes.TryGetValue<IAttributeDictionary>(ColorSpecificationAttributes.WavelengthRange, out var wavelengthRangeAttributes))
            {
                var cxfWavelengthRange = new WavelengthRange();
                AssertNoLmxError(cxfWavelengthRange.set_StartWL(wavelengthRangeAttributes.GetValue<ushort>(ColorSpecificationAttributes.StartWL)));
                AssertNoLmxError(cxfWavelengthRange.set_Increment(wavelengthRangeAttributes.GetValue<short>(ColorSpecificationAttributes.Increment)));
                AssertObjectIsValid(cxfWavelengthRange.is_occurs_ok());
                cxfMeasurementSpec.assign_WavelengthRange(cxfWavelengthRange);
            }
            
            // The Device sub-dictionary drives all device output. Each optional field goes through
            // TryAndSet with its key and setter, matching the AddIf calls that created the keys on
            // import.
            if (illuminantAttributes.TryGetValue<IAttributeDictionary>(ColorSpecificationAttributes.Device, out var deviceAttributes)) {
                var cxfDevice = new Device();

                TryAndSet(deviceAttributes, ColorSpecificationAttributes.DeviceClass, cxfDevice.set_DeviceClass);

                if (deviceAttributes.TryGetValue<IAttributeDictionary>(ColorSpecificationAttributes.DeviceFilter, out var deviceFilterAttributes))
                {
                    var cxfDeviceFilter = new DeviceFilter();
                    // DeviceFilterType is read with GetString without a presence check, matching
                    // import, where it is always stored once a filter exists.
                    AssertNoLmxError(cxfDeviceFilter.set_DeviceFilterType(deviceFilterAttributes.GetString(ColorSpecificationAttributes.DeviceFilterType)));
                    TryAndSet(deviceFilterAttributes, ColorSpecificationAttributes.FilterDescription, cxfDeviceFilter.set_FilterDescription);
                    // The type argument is given explicitly so the value is read as double for
                    // set_FilterPosition.
                    TryAndSet<double>(deviceFilterAttributes, ColorSpecificationAttributes.FilterPosition, cxfDeviceFilter.set_FilterPosition);
                    AssertObjectIsValid(cxfDeviceFilter.is_occurs_ok());
                    cxfDevice.assign_DeviceFilter(cxfDeviceFilter);
                }

                if (deviceAttributes.TryGetValue<IAttributeDictionary>(ColorSpecificationAttributes.DeviceIllumination, out var deviceIlluminationAttributes))
                {
                    var cxfDeviceIllumination = new DeviceIllumination();
                    TryAndSet(deviceIlluminationAttributes, ColorSpecificationAttributes.CustomType, cxfDeviceIllumination.set_CustomType);
                    // Reads the value stored under the key that shares its name with this
                    // sub-dictionary; see the import side.
                    AssertNoLmxError(cxfDeviceIllumination.set_DeviceIllumination(deviceIlluminationAttributes.GetString(ColorSpecificationAttributes.DeviceIllumination)));
                    AssertObjectIsValid(cxfDeviceIllumination.is_occurs_ok());
                    cxfDevice.assign_DeviceIllumination(cxfDeviceIllumination);
                }

                // Read as bool for set_DevicePolarization.
                TryAndSet<bool>(deviceAttributes, ColorSpecificationAttributes.DevicePolarization, cxfDevice.set_DevicePolarization);
                TryAndSet(deviceAttributes, ColorSpecificationAttributes.Manufacturer, cxfDevice.set_Manufacturer);
                TryAndSet(deviceAttributes, ColorSpecificationAttributes.Model, cxfDevice.set_Model);
                TryAndSet(deviceAttributes, ColorSpecificationAttributes.SerialNumber, cxfDevice.set_SerialNumber);

                AssertObjectIsValid(cxfDevice.is_occurs_ok());
                cxfMeasurementSpec.assign_Device(cxfDevice);
            }

            // The measurement spec is checked after its geometry and optional parts are assigned,
            // and only then attached. The caller then checks the whole ColorSpecification.
            AssertObjectIsValid(cxfMeasurementSpec.is_occurs_ok());
            cxfColorSpec.assign_MeasurementSpec(cxfMeasurementSpec);
        }
        #endregion
    }
}
