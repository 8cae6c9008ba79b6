using System;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Explicit numbers fix the stored values, and NotSet is -1 so that zero stays a real standard.
    /// </summary>
    public enum CalibrationStandards {
        NotSet = -1,
        XRDI = 0, // this is also sometimes incorrectly called BCRA
        GMDI = 1,
        XRGA = 2,
        NIST = 3,
        Keyed = 4, // added for PDB 3
        Reference = 5, // changed in v2.8 UI vs the xml template docs
    }

    /// <summary>
    /// Commonly called "the spec".  Information about the conditions under which the measurements were collected.
    /// </summary>
    public interface IColorSpec : INamedIdentifiedItem, IAttributeContainer, ICloneable {
        string DefaultTristimulusName { get; }

        IlluminantTypes IlluminantType { get; set; }

        ObserverTypes Observer { get; set; }

        /// <summary>
        /// Whether ot not to use the spectral values for the illuminant or the illuminant type.  Equal to IlluminantType == Spectral
        /// </summary>
        bool IsSpectralIlluminant { get; }

        /// <summary>
        /// Whether ot not to use the spectral values for the illuminant or the illuminant type.  Equal to IlluminantType != Spectral;
        /// </summary>
        bool IsTristimulusIlluminant { get; }

        /// <summary>
        /// This is used only when IsSpectralIlluminant is true.
        /// </summary>
        IColorValueSpectral SpectralIlluminant { get; }

        MeasurementGeometries MeasurementGeometry { get; set; }

        SpecMeasurementTypes MeasurementType { get; set; }

        MeasurementUVFilters MeasurementUVFilter { get; set; }

        CalibrationStandards CalibrationStandard { get; set; }

        bool IsNetProfiled { get; set; }

        int FirstWavelength { get; set; }

        int WavelengthIncrement { get; set; }

        /// <summary>
        /// Check this before relying on FirstWavelength and WavelengthIncrement.
        /// </summary>
        bool HasMeasurementWavelengthSet { get; }

        /// <summary>
        /// With ignoreName set, two specs under different names can compare equal when their
        /// conditions match.
        /// </summary>
        bool Equals(IColorSpec other, bool ignoreName = false);

        new IColorSpec Clone();
    }

    /// <summary>
    /// DeltaE formula choices. NotSet is the default value.
    /// </summary>
    public enum DeltaECalculations {
        NotSet,
        CIE2000,
        CIE94,
        CMC,
        LabCH,
    }

    /// <summary>
    /// Shared limits and defaults. Changing them alters validation, key generation and display
    /// rounding everywhere they are used.
    /// </summary>
    public static class ColorConstants {

        public const int DefaultFirstWavelength = 380;

        /// <summary>
        /// With the 380 start and 10 nm step this gives 36 samples: (730 - 380) / 10 + 1.
        /// </summary>
        public const int DefaultLastWavelength = 730;

        public const int DefaultWavelengthIncrement = 10;

        public const byte MaxDrawColorOpacity = byte.MaxValue;

        public const double LabMinLValue = 0;

        public const double LabMaxLValue = 100;

        /// <summary>
        /// The Lab a and b range is -128 to 127, the span of a signed byte.
        /// </summary>
        public const double LabMinAbValue = -128;

        public const double LabMaxAbValue = 127;

        public const double LchMaxHValue = 360;

        public const double MaxRgbValue = 255;

        public const double MaxCmykValue = 100;
        public const Int32 CmykNumberCoordinates = 4;

        public const string Zenvira = "ZENVIRA";
        /// <summary>
        /// The prefix includes a trailing space, so "ZENVIRA Red" matches but "ZENVIRARed" does
        /// not.
        /// </summary>
        public const string ZenviraPrefix = Zenvira + " ";

        public const string XRite = "X-Rite";

        /// <summary>
        /// The allowed range 1 to 267 is kept one wider on each side than the smallest and largest
        /// values the comments say occur, which are 2 and 266.
        /// </summary>
        public const int MinCentroidNumber = 1; // smallest for any library is 2

        public const int MaxCentroidNumber = 267; // largest for any library is 266 currently

        /// <summary>
        /// D50 values default to the 2 degree observer.
        /// </summary>
        public const ObserverTypes DefaultObserverD50 = ObserverTypes.Two;

        public const double SolidColorTintPercentage = 100.0;
        public const double SubstrateTintPercentage = 0.0; 

        public const double Angle45 = 45.0;
        public const double Angle0 = 0.0;
    }
}
