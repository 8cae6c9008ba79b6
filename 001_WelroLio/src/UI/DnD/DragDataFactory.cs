/*
 * Builds WPF drag data for palette colors and for extracted RGB colors. Color drags always carry a
 * ColorDragData object. For palettes that aren't dependent or derived from one, the selected
 * colors that pass the status checks and have spectral data are also serialized to a temp file.
 * That file's path is set as text data. Only the latest temp file is tracked; it is deleted before
 * each new color drag is built and when the factory is disposed.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.DnD {
	[InjectedSingleton]
	public class DragDataFactory : DisposableBase, IDragDataFactory {
		#region Class vars
		private readonly IFileUtility _fileUtility;
		private readonly IPaletteListModel _paletteListModel;

		/// <summary>
		/// Path of the single temp file this instance still owns, or null when there is none.
		/// </summary>
		private string _lastTempFilePath;
		#endregion

		#region Constructor
		public DragDataFactory(IFileUtility fileUtility, IPaletteListModel paletteListModel) {
			_fileUtility = fileUtility;
			_paletteListModel = paletteListModel;
		}
		#endregion

		#region Overrides
		protected override void OnDispose() {
			DeleteLastTempFile();
		}
		#endregion

		#region Public methods
		public DataObject CreateColorDragData(IPalette palette, IList<IColor> selectedColors) {
			ColorDragData colorDragData = new ColorDragData(palette, selectedColors);
			DataObject dragData = new DataObject(typeof(ColorDragData), colorDragData);

			// Palettes the list model reports as dependent, or derived from one, get only the
			// in-app drag format.
			if (!_paletteListModel.IsDependentOrDerivedFromDependent(palette))
				AddInteropColorDragData(palette, selectedColors, dragData);

			return dragData;
		}

		private void AddInteropColorDragData(IPalette palette, IList<IColor> selectedColors, IDataObject dragData) {
			//Delete any existing temp file.
			DeleteLastTempFile();

			// The previous temp file is already deleted at this point, so a drag that ends up
			// adding no text data leaves no file behind.
			IList<IColor> normalStatusSelectedColors = GetNormalStatusColors(palette, selectedColors);

			//Don't want to set anything if there isn't anything to set.
			if (normalStatusSelectedColors.Count == 0)
				return;

			//Get an XRColorArray of this color's spectral values.
			List<IXRColor> xrColors = new List<IXRColor>();
			foreach (IColor eachColor in normalStatusSelectedColors) {
				IColorValueSpectral colorValueSpectral = eachColor.ColorValues.BestSpectral;
				// Colors without a best spectral value are left out of the serialized array.
				if (colorValueSpectral != null) {
					double[] reflectances = colorValueSpectral.Reflectances;
					XRColor xrColor = new XRColor(XRColorSpace.Spectral, reflectances);
					// The first wavelength and the increment come from the same spectral value as
					// the reflectances.
					xrColor.SetSpectralParams(colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);

					xrColors.Add(xrColor);
				}
			}

			//Only add if there is something.
			if (xrColors.Count == 0)
				return;

			XRColorArray xrColorArray = new XRColorArray(xrColors.ToArray());
			byte[] serializedColors = xrColorArray.SerializeToBinary();

			//Set a file on the DataObject.
			_lastTempFilePath = _fileUtility.GetTempFilePath();
			_fileUtility.WriteBytesToFile(serializedColors, _lastTempFilePath);
			// The text data is the temp file path, not the color values themselves.
			dragData.SetData(DataFormats.Text, _lastTempFilePath);
		}

		private void DeleteLastTempFile() {
			// Clearing the field keeps a later call from deleting the same path again.
			if (_lastTempFilePath != null) {
				_fileUtility.DeleteFile(_lastTempFilePath, false);
				_lastTempFilePath = null;
			}
		}

		public DataObject CreateExtractedColorDragData(IColorValueRgb colorValueRgb) {
			ExtractedColorDragData extractedColorDragData = new ExtractedColorDragData(colorValueRgb);
			// Extracted color drags carry only the in-app format, and no temp file is created.
			DataObject dragData = new DataObject(typeof(ExtractedColorDragData), extractedColorDragData);

			return dragData;
		}

		private IList<IColor> GetNormalStatusColors(IPalette palette, IList<IColor> colors) {
			List<IColor> normalStatusColors = new List<IColor>();

			//Return an empty list if the palette is not normal.
			if (palette.Status != PaletteStatus.Normal)
				return normalStatusColors;

			//Return normal status colors.
			foreach (IColor eachColor in colors) {
				// Colors with no original palette id are kept. A color with an id is kept only if
				// a System palette with that id exists and has Normal status.
				if (!string.IsNullOrEmpty(eachColor.OriginalPaletteObjectId)) {
					IList<IPalette> octaves = _paletteListModel.GetAllPalettesWithId(eachColor.OriginalPaletteObjectId);
					IPalette parentSystemPalette = octaves.FirstOrDefault(x => x.PaletteType == PaletteTypes.System);

					if (parentSystemPalette == null || parentSystemPalette.Status != PaletteStatus.Normal)
						continue;
				}

				normalStatusColors.Add(eachColor);
			}

			return normalStatusColors;
		}
		#endregion
	}
}
