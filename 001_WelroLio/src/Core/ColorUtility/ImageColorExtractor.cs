/*
 * Turns raw image bytes into a list of Lab colors. The bytes are written as a small image to a
 * temp file, and the interop wrapper pulls a capped number of Lab triples from that file. The
 * color factory then builds one generated D50 color per triple. The constructor first gives the
 * wrapper the application's grayscale, RGB and CMYK resource profiles to use during extraction.
 * ExtractColorsFromImage sends either a palette's stored image bytes or its image file through the
 * same path and appends the result to the palette.
 */
using System;
using System.Collections.Generic;

using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Models;

namespace WelroLio.Core.ColorUtility {
	[InjectedSingleton]
	public class ImageColorExtractor : IImageColorExtractor {
		#region Private consts
		/// <summary>
		/// Width handed to CreateImageToPath for the temp image that the Lab values are read from.
		/// </summary>
		private const int ThumbnailWidth = 200;
		public const int DefaultMaxColorsToExtract = 20;
		#endregion

		#region Class vars
		private readonly IPrismWrapper _prismWrapper;
		private readonly IFileUtility _fileUtility;
		private readonly IImageUtility _imageUtility;
		private readonly IColorFactory _colorFactory;
		private readonly ILogger _logger;
		#endregion

		#region Constructor
		public ImageColorExtractor(IPrismWrapper prismWrapper, IFileUtility fileUtility, IImageUtility imageUtility, IColorFactory colorFactory,
									IProfilePathUtility profilePathUtility, ILogger logger) {
			_fileUtility = fileUtility;
			_prismWrapper = prismWrapper;
			_imageUtility = imageUtility;
			_colorFactory = colorFactory;
			_logger = logger;

			// Runs once per instance; the profile path utility is used here and not kept
			// afterwards.
			SetGenericProfilesForImageExtraction(profilePathUtility);
		}

		private void SetGenericProfilesForImageExtraction(IProfilePathUtility profilePathUtility) {
			//Use the application's supplied generic profiles for the image extraction.
			string grayscaleProfilePath = profilePathUtility.GetResourceProfilePath(ResourceProfileTypes.Grayscale);
			string rgbProfilePath = profilePathUtility.GetResourceProfilePath(ResourceProfileTypes.Rgb);
			string cmykProfilePath = profilePathUtility.GetResourceProfilePath(ResourceProfileTypes.Cmyk);

			_prismWrapper.SetGenericProfilesForImageExtraction(grayscaleProfilePath, rgbProfilePath, cmykProfilePath);
		}
		#endregion

		#region IImageColorExtractor methods
		public IList<IColor> ExtractColorsFromImageData(byte[] imageData) {
			//Generate a temporary high quality PNG image path to create a thumbnail image from.
			string tempFilePath = _fileUtility.GetTempFilePath();
			// If the temp image can't be written, the method returns null at once and no
			// extraction is attempted.
			if (!_imageUtility.CreateImageToPath(imageData, tempFilePath, ThumbnailWidth))
				return null;

			double[] colorValueArray;
			try {
				// The result is a flat array of Lab values, three per color.
				colorValueArray = _prismWrapper.GetLabValuesFromImage(tempFilePath, DefaultMaxColorsToExtract);
			}
			catch (Exception ex) {
				_logger.ErrorFormat("Got an error extracting Lab values from image [{0}]:{1}{2}", tempFilePath, Environment.NewLine, ex);

				return null;
			}
			finally {
				// Runs on success and on failure, so the temp image is removed either way.
				_fileUtility.DeleteFile(tempFilePath, false);
			}

			//Create color array.
			List<IColor> colors = new List<IColor>();
			// Each pass reads three values. The post-increments in the argument list take L at i
			// and a at i+1, and leave i on b. The loop's own i++ then moves to the next triple.
			// With six values, passes start at 0 and 3 and give two colors.
			for(int i=0;i<colorValueArray.Length; i++) {
				IColor color = _colorFactory.CreateFromLab(ColorValueGenerated.Yes, ColorSpecListModel.DefaultD50ColorSpec,
					colorValueArray[i++], colorValueArray[i++], colorValueArray[i]);

				colors.Add(color);
			}

			return colors;
		}
		#endregion

		/// <summary>
		/// Fills the item's palette with the colours of its image: the palette's own image data, else the image file.
		/// </summary>
		public void ExtractColorsFromImage(ItemObjects.ImagePaletteItem imagePaletteItem) {
			IPalette palette = imagePaletteItem.Palette;
			IList<IColor> colors = ExtractColorsFromImageData(palette.HasSourceImageData ? palette.SourceImageData : _fileUtility.ReadBytesFromFile(imagePaletteItem.ImagePath));
			// A null result means extraction failed and the palette is left as it was; otherwise
			// the new colors go after any colors it already has.
			if (colors != null)
				palette.Colors.AddRange(colors);
		}
	}
}
