/*
 * Base for CxF3 converters. Its helpers turn a non-success elmx_error from the interop layer into
 * an ApplicationException. They also copy optional attribute values into setters with a default
 * fallback, and hand out color specification ids per illuminant. GetCxfColorValueSpecId uses the
 * local id tracker so an illuminant already tracked reuses its id instead of producing a second
 * color specification.
 */
using System;
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using Resources = WelroLio.Properties.Resources;

namespace WelroLio.Core.Serialization
{

    public abstract class Cxf3BaseConverter
    {
        /// <summary>
        /// Decimal places used when rounding output values: 2 for tristimulus values and 4 for
        /// spectral ones.
        /// </summary>
        public const int TristimulusOutputDecimals = 2;
        public const int SpectralOutputDecimals = 4;
        protected const string TristimulusColorSpecSuffixFormat = ".{0}-{1}";

        protected static void AssertObjectIsValid(bool validityResult)
        {
            if (!validityResult)
            {
                throw new ApplicationException(Resources.CxF_Error_Invalid_Object);
            }
        }

        protected static void AssertNoLmxError(elmx_error resultCode)
        {
            AssertNoLmxError(resultCode, true);
        }

        /// <summary>
        /// With throwException false an error code is ignored; the protected overload passes true.
        /// </summary>
        private static void AssertNoLmxError(elmx_error resultCode, bool throwException)
        {
            if (resultCode != elmx_error.elmx_error_noError)
            {
                if (throwException)
                {
                    var resultCodeString = Enum<elmx_error>.GetName(resultCode);
                    ThrowLmxErrorException(resultCodeString);
                }
            }
        }

        protected static void ThrowLmxErrorException(string resultCodeString)
        {
            throw new ApplicationException(string.Format(Resources.CxF_Error_LMX_Error, resultCodeString));
        }

        /// <summary>
        /// The value is rounded with MathEx.Round to digitsToRoundTo places before the setter sees
        /// it, and the setter's result is checked.
        /// </summary>
        protected static void SetRoundedValue(Func<double, elmx_error> setAction, double value, int digitsToRoundTo)
        {
            AssertNoLmxError(setAction(MathEx.Round(value, digitsToRoundTo)));
        }

        protected static bool TryAndSet(IAttributeDictionary attributeDictionary, string attributeName, Func<string, elmx_error> setAction)
        {
            return TryAndSet<string>(attributeDictionary, attributeName, setAction);
        }

        /// <summary>
        /// Returns false without calling the setter when the attribute is absent; when it is
        /// present, a setter error throws instead of returning false.
        /// </summary>
        protected static bool TryAndSet<T>(IAttributeDictionary attributeDictionary, string attributeName, Func<T, elmx_error> setAction)
        {
            T dictionaryValue;
            if (attributeDictionary.TryGetValue(attributeName, out dictionaryValue))
            {
                AssertNoLmxError(setAction(dictionaryValue));
                return true;
            }

            return false;
        }

        protected static void SetValueFromDictionaryOrDefault<T>(IAttributeDictionary attributeDictionary, string attributeName, T defaultValue, Func<T, elmx_error> setAction)
        {
            // Try and set from the dictionary, if we can't do it then set from the default.
            if (TryAndSet(attributeDictionary, attributeName, setAction))
            {
                return;
            }

            setAction(defaultValue);
        }

        /// <summary>
        /// A dictionary value is applied through the string setter, while the default is applied
        /// through the enum setter.
        /// </summary>
        protected static void SetEnumFromDictionaryOrDefault<TEnum>(IAttributeDictionary attributeDictionary, string attributeName, TEnum defaultValue, Func<string, elmx_error> setStringAction, Func<TEnum, bool> setEnumAction)
        {
            // Try and set from the dictionary, if we can't do it then set from the default.
            if (TryAndSet(attributeDictionary, attributeName, setStringAction))
            {
                return;
            }

            setEnumAction(defaultValue);
        }

        protected string GetCxfColorValueSpecId(ICxf3ColorSpecConverter colorSpecConverter, ICxf3LocalIdTracker localIdTracker, IlluminantColor illuminant)
        {
            // See if we have a match.
            var enumeratedTrackedIlluminants = localIdTracker.EnumerateObjectsOfType<IlluminantColor>();
            // A tracked illuminant that compares equal returns its existing id, so no new color
            // specification is created for it.
            foreach (var trackedIlluminant in enumeratedTrackedIlluminants)
            {
                if (illuminant.Equals(trackedIlluminant.Value, true))
                {
                    return trackedIlluminant.Key;
                }
            }

            // No match, let's create a new colorSpecification and track it
            var colorSpecification = colorSpecConverter.ConvertToCxfColorSpecification(illuminant);
            var id = colorSpecification.Id;
            var generatedId = localIdTracker.GenerateNextId("CS");

            // The converter's own Id is kept only when the illuminant name starts with CS and no
            // tracked illuminant already has that id; otherwise the generated id replaces it.
            var isUserCsId = illuminant.Name.StartsWith("CS");

            if (!isUserCsId || localIdTracker.HasAssociatedObjectWithId<IlluminantColor>(id))
            {
                // if we don't have an id, or if there is already an id with the same value
                // in this case we want a new cs id
                id = generatedId;

                // If it's tristimulus, then we need to add a suffix to make it unique
                if (illuminant.IsTristimulusIlluminant)
                {
                    // For a tristimulus illuminant with generated id G, the id becomes G followed
                    // by a dot, the illuminant type, a dash and the observer's integer value.
                    id += string.Format(TristimulusColorSpecSuffixFormat, illuminant.IlluminantType, (int)illuminant.Observer);
                }

                AssertNoLmxError(colorSpecification.set_Id(id));
            }

            // Both the specification and the illuminant are registered under the id, so the lookup
            // loop above finds this illuminant on a later call.
            localIdTracker.AssociateObjectWithId(id, colorSpecification);
            localIdTracker.AssociateObjectWithId(id, illuminant);

            return id;
        }
    }
}
