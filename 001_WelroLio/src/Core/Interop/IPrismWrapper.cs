/*
 * Declares the boundary to a native color engine in two layers. IPrismColorConverter takes the
 * program's color objects and specs, while IPrismWrapper takes raw reflectance arrays, Lab or LCh
 * scalars and IntPtr handles. The wrapper covers licensing setup, image color extraction,
 * conversions, centroid lookup, hue harmonies, a variance engine, profile paths, Delta E and tint
 * interpolation. Each call that returns a handle has a matching call that takes the same IntPtr
 * back.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Interop
{
    public interface IPrismColorConverter
    {
        double[] ConvertSpectralToLab(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec);
        /// <summary>
        /// Unlike the object-based conversions, this one takes the spectral sampling explicitly as
        /// start, end and increment. It also takes the illuminant and the observer as enums.
        /// </summary>
        double[] ConvertSpectralToLabWithStandardIlluminant(double[] reflectances, int wavelengthStart, int wavelengthEnd, int wavelengthIncrement, IlluminantTypes illuminantType, ObserverTypes observer);
        double[] ConvertSpectralToLch(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec);
        double[] ConvertLabToSpectral(IColorValueLab colorValueLab);
        /// <summary>
        /// Returns bytes, so each channel is limited to 0 to 255, while the other conversions
        /// return doubles.
        /// </summary>
        byte[] ConvertSpectralToSrgb(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec);
        double[] ConvertSpectralToXyz(IColorValueSpectral colorValueSpectral);
        IList<double[]> InterpolateTints(IColor color, double[] tintValuesToGenerate);
    }

    public interface IPrismWrapper
    {
        void SetLicensePath(string filePath);
        void SetLicenseCustomerName(string customerName);
        void SetGenericProfilesForImageExtraction(string grayscaleProfile, string rgbProfile, string cmykProfile);
        /// <summary>
        /// Returns one flat double array rather than an array per color.
        /// </summary>
        double[] GetLabValuesFromImage( string pathToImage, int maxColorsToExtract );
        /// <summary>
        /// The raw spectral calls take the observer as an int rather than the ObserverTypes enum.
        /// They describe sampling only by a start and a step, so the length of the reflectance
        /// array is the only source of the sample count.
        /// </summary>
        double[] ConvertSpectralToLabWithIlluminant(double[] reflectances, IlluminantTypes illuminant, int observer, int wavelength_start, int delta_wavelength);
        double[] ConvertSpectralToLabWithCurve(double[] reflectances, double[] illuminant, int observer, int wavelength_start, int delta_wavelength);
        double[] ConvertSpectralToLch(double[] reflectances, IlluminantTypes illuminant, int observer, int wavelength_start, int delta_wavelength);
        
        double[] ConvertLabToLch(double labL, double labA, double labB);
        double[] ConvertLchToLab(double lchL, double lchC, double lchH);
        
        double[] ConvertLabToSpectralWithIlluminant(double l, double a, double b, XRIlluminantType illuminantType);
        double[] ConvertLabToSpectralWithIlluminantCurve(double l, double a, double b, double[] illuminantRefls, double spectralStart, double spectralStep);
        
        byte[] ConvertSpectralToSrgb(double[] reflectances, IlluminantTypes illuminant, int observer, int wavelength_start, int delta_wavelength);
        double[] ConvertSpectralToXyz(double[] reflectances, int wavelength_start, int wavelength_step);

        /// <summary>
        /// Returns a bool alongside three out values. C# requires all three to be assigned before
        /// the method returns, whatever the bool is.
        /// </summary>
        bool GetCentroidInformationFromLab(double labL, double labA, double labB, out int centroidNumber, out string centroidName, out string centroidCategory);
        double[] GetCentroidLabColor(int centroidNumber);

        /// <summary>
        /// Every harmony call takes the same L, C, H triple and returns a double array, so callers
        /// can choose among them through one shape.
        /// </summary>
        double[] ComputeHueMonochromaticLowLCh(double lchL, double lchC, double lchH);
        double[] ComputeHueMonochromaticHighLCh(double lchL, double lchC, double lchH);
        double[] ComputeNearNeighborMinus30LCh(double lchL, double lchC, double lchH);
        double[] ComputeNearNeighborPlus30LCh(double lchL, double lchC, double lchH);
        double[] ComputeFarNeighborMinus150LCh(double lchL, double lchC, double lchH);
        double[] ComputeFarNeighborPlus150LCh(double lchL, double lchC, double lchH);
        double[] ComputeTriadicMinusLCh(double lchL, double lchC, double lchH);
        double[] ComputeTriadicPlusLCh(double lchL, double lchC, double lchH);
        double[] ComputeComplementaryLch(double lchL, double lchC, double lchH);
        
        /// <summary>
        /// mixSteps is passed by ref, so the call can write back a different count; read it after
        /// the call. The returned pointer goes to GetVarianceValue and finally to
        /// ReleaseVarianceEngine.
        /// </summary>
        IntPtr CreateVarianceEngine(double[] baseRefls, double[] mixRefls, string labProfilePath, string deviceProfilePath, ref int mixSteps);
        double[] GetVarianceValue(IntPtr enginePointer, int index);
        void ReleaseVarianceEngine(IntPtr enginePointer);
        
        string GetDefaultDisplayProfilePath();
        string GetDisplayProfileGetPathByDisplayIndex(int displayIndex);
        string GetSystemProfilePath();
        
        double CalculateDeltaELabCH(double l1, double a1, double b1, 
                                    double l2, double a2, double b2);

        /// <summary>
        /// Delta E 94 and 2000 take three weighting constants after the two Lab triplets; CMC takes
        /// two, and the LabCH form takes none.
        /// </summary>
        double CalculateDeltaE94(double l1, double a1, double b1,
                                 double l2, double a2, double b2,
                                    double lConstant, double cConstant, double hConstant);
        double CalculateDeltaECMC(double l1, double a1, double b1,
                                  double l2, double a2, double b2,
                                    double lConstant, double cConstant);
        double CalculateDeltaE2000(double l1, double a1, double b1,
                                    double l2, double a2, double b2,
                                    double lConstant, double cConstant, double hConstant);

        List<double[]> GetDisplayTargetRgbValues();

        IList<double[]> InterpolateTints(XRColor[] tintColors, double[] tintValues, double[] tintValuesToGenerate);
        
        /// <summary>
        /// Returns an IntPtr token that FinalizePrism takes back, whereas IPrismBootstapper's
        /// InitializePrism returns a bool.
        /// </summary>
        IntPtr InitializePrism();
        void FinalizePrism( IntPtr token );
    }
}
