using System;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// Turns a reference color's Lab value into profile coordinates and back, and reports whether
    /// the round trip stays within the configured delta E tolerance. Configure must be called
    /// before any bridge is generated.
    /// </summary>
    public class ProfileBridgeInfoGenerator : DisposableBase, IProfileBridgeInfoGenerator
    {
        private readonly IInjectionContainer _injectionContainer;
        private readonly IColorFactory _colorFactory;
        private readonly IColorValueFactory _colorValueFactory;
        private readonly IBridgeGamutUtility _bridgeGamutUtility;
        private readonly IColorValueKeyProvider _colorValueKeyProvider;
        private readonly ILogger _logger;
        /// <summary>
        /// These four fields stay null until Configure is called.
        /// </summary>
        private ProfileRecord _profileRecord;
        private IDeltaETolerance _deltaETolerance;
        private IColorSpec _lightingSpec;
        private IProfileLabTransformer _profileLabTransformer;

        public ProfileBridgeInfoGenerator(IInjectionContainer injectionContainer, IColorFactory colorFactory,
                                          IColorValueFactory colorValueFactory, IBridgeGamutUtility bridgeGamutUtility, IColorValueKeyProvider colorValueKeyProvider, ILogger logger)
        {
            _injectionContainer = injectionContainer;
            _colorFactory = colorFactory;
            _colorValueFactory = colorValueFactory;
            _bridgeGamutUtility = bridgeGamutUtility;
            _colorValueKeyProvider = colorValueKeyProvider;
            _logger = logger;
        }

        protected override void OnDispose()
        {
            // The transformer is created lazily, so it may never have been built; only an existing
            // one is disposed.
            if (_profileLabTransformer != null)
            {
                _profileLabTransformer.Dispose();
                _profileLabTransformer = null;
            }
        }

        /// <summary>
        /// Later calls replace the settings and release any transformer already built, so the next
        /// transform builds one for the new profile path.
        /// </summary>
        public void Configure(ProfileRecord profileRecord, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
        {
            if (_profileLabTransformer != null)
            {
                _profileLabTransformer.Dispose();
                _profileLabTransformer = null;
            }

            _profileRecord = profileRecord;
            _deltaETolerance = deltaETolerance;
            _lightingSpec = lightingSpec;
        }

        private IProfileLabTransformer ProfileLabTransformer
        {
            // The transformer is built on first use and then reused for every later transform.
            get { return _profileLabTransformer ?? GenerateProfileLabTransformer(); }
        }

        private IProfileLabTransformer GenerateProfileLabTransformer()
        {
            _profileLabTransformer = _injectionContainer.GetInstance<IProfileLabTransformer>();
            // The profile path is read when the transformer is built, so a profile record must
            // already be configured by then.
            _profileLabTransformer.ProfilePath = _profileRecord.FilePath;
            return _profileLabTransformer;
        }

        /// <summary>
        /// Takes a color and bridges it through the profile transform and back to generate
        /// bridge information.  This information is not added to the color object.
        /// </summary>
        /// <param name="color">The color to generate a bridge for</param>
        public BridgeInfo GenerateBridgeInfo(IColor color)
        {
            // This key should already be in the color - or until the only issue is that we have to pull the color spec out of the key
            var lightingSpecKey = _colorValueKeyProvider.GenerateKeyLab(_lightingSpec);
            IColorValue displayColorValue;

            // When the Lab value for the lighting spec is missing, only an error is logged. The
            // null value then reaches TransformFromLabToColor, which throws ArgumentNullException.
            if (!color.ColorValues.TryGetValue(lightingSpecKey, out displayColorValue))
            {
                _logger.ErrorFormat("Missing display Lab value for color spec [{0}]", _lightingSpec);
            }

            // First transform the color from Lab to profile values to create a bridging color
            var transformedColor = TransformFromLabToColor(displayColorValue as IColorValueLab);

            // Then, if we are using a non-standard lighting, also create a D50 color from the color
            IColor d50Color;
            // This compares references, so an equal spec held in a different instance still takes
            // the D50 path.
            if (!ReferenceEquals(_lightingSpec, ColorSpecListModel.DefaultFileStorageSpec))
            {
                // Only the D50 Lab value of the returned color is kept. Its profile values are
                // discarded.
                d50Color = TransformFromLabToColor(color.ColorValues.D50Lab);

                // And add the D50 lab to the bridging color.  We keep the original lab color only
                transformedColor.ColorValues.Add(d50Color.ColorValues.D50Lab);
            }
            
            // The out-of-gamut test compares the source color with the round-tripped color under
            // the lighting spec and the configured tolerance.
            var isOutOfGamut = _bridgeGamutUtility.IsBridgeColorOutOfGamut(color, transformedColor, _deltaETolerance, _lightingSpec);

            // The bridge info for the transformed color will include the D50 lab calculated from the color, the color
            // will be the bridging color using the profile and the display lab value will be the bridging color lab
            // in the lighting spec.
            var bridgeInfo = new BridgeInfo(transformedColor, _deltaETolerance, _lightingSpec, isOutOfGamut, _profileRecord);

            return bridgeInfo;
        }

        /// <summary>
        /// Performs Lab to profile values to Lab. The returned color carries both the profile
        /// values and the round-tripped Lab value, under the source value's color spec.
        /// </summary>
        private IColor TransformFromLabToColor(IColorValueLab colorValueLab)
        {
            if (colorValueLab == null)
            {
                throw new ArgumentNullException("colorValueLab", "Cannot transform a null color value");
            }

            if (_profileRecord == null)
            {
                throw new ApplicationException("Cannot transform without a profile specified");
            }

            // The coordinate count tells the transformer how many ink values to return, for
            // example 4 for CMYK or 6 for six-color.
            var numberOfInks = _profileRecord.CoordinateCount;

            // Transforms the Lab color to the specified Lab color color space values using the selected profile
            var transformedProfileValues = ProfileLabTransformer.TransformFromLab(colorValueLab.L,
                                                                                  colorValueLab.A, colorValueLab.B,
                                                                                  numberOfInks);

            // Creates an "unknown" type of ColorSpec that exactly matches the one on the source color
            // This ensures that when we bridge back to lab it will be compatible with the selected lighting source.
            var colorSpec = colorValueLab.ColorSpec;

            var color = GenerateTransformedColor(transformedProfileValues, colorSpec);

            // Transform the resulting color to lab
            var transformedLab = ProfileLabTransformer.TransformToLab(_profileRecord.ColorSpace, transformedProfileValues);

            var transformedColorValueLab = _colorValueFactory.CreateLab(ColorValueGenerated.Yes, colorSpec,
                                                                        transformedLab[0],
                                                                        transformedLab[1],
                                                                        transformedLab[2]);

            // The round-tripped Lab value is added next to the profile values, so the color holds
            // both.
            color.ColorValues.Add(transformedColorValueLab);

            return color;
        }

        public BridgeInfo GenerateAndAddBridgeInfo(IColor color, string bridgeColorKey)
        {
            var bridgeInfo = GenerateBridgeInfo(color);

            // The lock is taken on the color only around the add. GenerateBridgeInfo itself runs
            // outside the lock.
            lock (color)
            {
                // Adding a key that already exists fails if BridgeInfos behaves like a dictionary.
                color.BridgeInfos.Add(bridgeColorKey, bridgeInfo);
            }

            return bridgeInfo;
        }

        private IColor GenerateTransformedColor(double[] transformedProfileValues, IColorSpec colorSpec)
        {
            IColor color;

            switch (_profileRecord.ColorSpace)
            {
                case XRColorSpace.Rgb:
                    // The byte casts truncate fractions, so 254.9 becomes 254.
                    color = _colorFactory.CreateFromRgb(ColorValueGenerated.Yes, colorSpec,
                                                        (byte) transformedProfileValues[0],
                                                        (byte) transformedProfileValues[1],
                                                        (byte) transformedProfileValues[2]);

                    break;
                case XRColorSpace.Cmyk:
                    color = _colorFactory.CreateFromCmyk(ColorValueGenerated.Yes, colorSpec,
                                                         transformedProfileValues[0],
                                                         transformedProfileValues[1],
                                                         transformedProfileValues[2],
                                                         transformedProfileValues[3]);
                    break;
                case XRColorSpace.FiveColor:
                case XRColorSpace.SixColor:
                case XRColorSpace.SevenColor:
                case XRColorSpace.EightColor:
                    // For five to eight colors, the array length must match the color count, or
                    // CreateFromCmykPlusN throws.
                    color = _colorFactory.CreateFromCmykPlusN(ColorValueGenerated.Yes, colorSpec,
                                                              transformedProfileValues);
                    break;
                default:
                    // Any other color space cannot be bridged.
                    throw new ArgumentOutOfRangeException();
            }

            return color;
        }
    }
}
