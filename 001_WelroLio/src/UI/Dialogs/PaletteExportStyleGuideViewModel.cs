/*
 * Drives the style-guide step of a palette export and then writes the PDF. SelectedColorSpaces and
 * PreviewLines stay parallel: the line at index i has its preview text, computed for the palette's
 * first color, at index i in PreviewLines. Each insert, removal or color-space change edits both
 * lists together. A ColorSpaceLine reports its own change through ColorSpaceUpdated, which this
 * class uses to rebuild that one preview entry. Continue and Cancel set ProceedWithExport before
 * closing the view, and ExportStyleGuide draws every palette color with the lines in their current
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Pdf;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Command;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// One shared instance, so setting Palette again first drops the lines the previous palette
    /// left in SelectedColorSpaces and PreviewLines, then inserts the default Lab and sRGB lines.
    /// </summary>
    [InjectedSingleton]
    public class PaletteExportStyleGuideViewModel : ViewModelDispatcherBase<IPaletteExportStyleGuideView>,
        IPaletteExportStyleGuideViewModel
    {
        /// <summary>
        /// Label and value pair shared by the preview lines and the PDF text.
        /// </summary>
        private const string PreviewFormatString = "{0}: {1}";

        #region Fields

        private readonly IPdfUtility _pdfUtility;
        private Palette _palette;
        private ICommand _addColorSpaceCommand;
        private ICommand _removeColorSpaceCommand;
        private ICommand _continueCommand;
        private ICommand _cancelCommand;

        #endregion Fields

        public PaletteExportStyleGuideViewModel(ISelectedIlluminantProvider selectedIlluminantProvider, IDispatcherWrapper dispatcherWrapper, IPdfUtility pdfUtility)
            : base(dispatcherWrapper)
        {
            _pdfUtility = pdfUtility;
            // The illuminant name is read only here, so the Lab and LCh labels keep the name that
            // was in effect when the shared instance was built.
            InitializeLists(selectedIlluminantProvider);
        }

        private void InitializeLists(ISelectedIlluminantProvider selectedIlluminantProvider)
        {
            var illuminantName = selectedIlluminantProvider.SelectedIlluminant.Name;

            AvailableColorSpaces = new List<EnumNamedItem<ColorSpaces>>
            {
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Cmyk,
                    Resources.ExportPaletteViewModel_CMYK),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Html,
                    Resources.ExportPaletteViewModel_HTML),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Lab,
                    string.Format(Resources.EditColorViewModel_Display_Lab_Description, illuminantName)),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.Lch,
                    string.Format(Resources.EditColorViewModel_Display_Lch_Description, illuminantName)),
                new EnumNamedItem<ColorSpaces>(ColorSpaces.sRgb,
                    Resources.EditColorViewModel_sRGB)
            };

            // Created once and only cleared afterwards, so the view stays bound to the same
            // collection objects.
            SelectedColorSpaces = new ObservableCollection<ColorSpaceLine>();
            PreviewLines = new ObservableCollection<string>();
        }

        #region Properties

        public Palette Palette
        {
            get
            {
                return _palette;
            }

            set
            {
                // Must be stored before CreateDefaultPreviewLines, which reads the first color
                // through PreviewColor.
                _palette = value;
                // Each showing starts undecided, so closing the shared dialog without Continue
                // does not repeat an earlier export.
                ProceedWithExport = false;
                // The lines of the previous palette go, unhooked as in RemoveColorSpace.
                foreach (var line in SelectedColorSpaces)
                    line.ColorSpaceUpdated -= OnLineColorSpaceUpdated;
                SelectedColorSpaces.Clear();
                PreviewLines.Clear();

                CreateDefaultPreviewLines();

                // PreviewColor has no backing field of its own, so its change is raised here after
                // the palette changes.
                NotifyPropertyChanged("PreviewColor");
            }
        }

        private void CreateDefaultPreviewLines()
        {
            // CMYK is always in AvailableColorSpaces, so FirstOrDefault finds it. Its availability
            // follows only the first color, and CanAddColorSpace counts the available entries:
            // when that color has no CMYK, four remain and the line count is capped at four.
            var cmykCs = AvailableColorSpaces.FirstOrDefault(x => x.Value == ColorSpaces.Cmyk);
            cmykCs.IsAvailable = PreviewColor.AutoColorValues.HasCmyk;

            // Inserting Lab at 0 and then sRGB at 1 gives the default order Lab, sRGB in both
            // lists.
            InsertColorSpaceLine(ColorSpaces.Lab, 0);
            InsertColorSpaceLine(ColorSpaces.sRgb, 1);
        }

        /// <summary>
        /// Inserts at the given position in both lists and hooks the line's event. This keeps the
        /// lists parallel, and a later change to this line can find its index.
        /// </summary>
        private void InsertColorSpaceLine(ColorSpaces colorSpace, int insertAfterIndex)
        {
            var newLine = new ColorSpaceLine(colorSpace);
            newLine.ColorSpaceUpdated += OnLineColorSpaceUpdated;
            SelectedColorSpaces.Insert(insertAfterIndex, newLine);

            var previewLine = GetPreviewLine(PreviewColor, colorSpace);
            PreviewLines.Insert(insertAfterIndex, previewLine);
        }

        /// <summary>
        /// Looks up the line's current index and replaces only that preview entry. Removed lines
        /// are unhooked in RemoveColorSpace and in the Palette setter.
        /// </summary>
        private void OnLineColorSpaceUpdated(ColorSpaceLine colorSpaceLine)
        {
            var lineIndex = SelectedColorSpaces.IndexOf(colorSpaceLine);

            PreviewLines.RemoveAt(lineIndex);
            var previewLine = GetPreviewLine(PreviewColor, colorSpaceLine.ColorSpace);
            PreviewLines.Insert(lineIndex, previewLine);
        }

        /// <summary>
        /// The preview gives the palette's first color, the style guide each color; an unknown
        /// enum value throws.
        /// </summary>
        private static string GetPreviewLine(Color color, ColorSpaces colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaces.Cmyk:
                    return string.Format(PreviewFormatString, Resources.ExportPaletteViewModel_CMYK,
                        color.AutoColorValues.Cmyk.DisplayValue);
                case ColorSpaces.Html:
                    return string.Format(PreviewFormatString, Resources.ExportPaletteViewModel_HTML,
                        color.AutoColorValues.Html.DisplayValue);
                case ColorSpaces.Lab:
                    return string.Format(PreviewFormatString, "L*a*b*", color.AutoColorValues.DisplayLab.DisplayValue);
                case ColorSpaces.Lch:
                    return string.Format(PreviewFormatString, "L*C*h", color.AutoColorValues.DisplayLch.DisplayValue);
                case ColorSpaces.sRgb:
                    return string.Format(PreviewFormatString, Resources.EditColorViewModel_sRGB,
                        color.AutoColorValues.Srgb.DisplayValue);
                default:
                    throw new ArgumentOutOfRangeException("colorSpace");
            }
        }

        public Color PreviewColor
        {
            get
            {
                // Null only when no palette is set; otherwise the palette's entry at index 0, cast
                // to Color.
                return _palette == null ? null : (Color)_palette.Colors[0];
            }
        }

        public List<EnumNamedItem<ColorSpaces>> AvailableColorSpaces { get; private set; }
        public ObservableCollection<ColorSpaceLine> SelectedColorSpaces { get; private set; }

        public ObservableCollection<string> PreviewLines { get; private set; }

        /// <summary>
        /// Set false on each new Palette and by Cancel, and true only by Continue.
        /// </summary>
        public bool ProceedWithExport { get; private set; }

        #endregion Properties

        /// <summary>
        /// Draws the style guide on one letter page: for each palette color a swatch of its sRGB
        /// value beside its name and its values in the chosen color spaces, in the order of the
        /// lines (CMYK only for colors that carry it). Colors past the page's end are cut off.
        /// </summary>
        public void ExportStyleGuide(string filePath)
        {
            // The sizes follow a 612 by 792 letter page with a margin of 36. textLeft is 36 + 48 +
            // 12 = 96, so text may span 612 - 36 - 96 = 480. The first color starts at top 756;
            // with a name and two lines its texts sit at 742, 728 and 714, and top drops by
            // max(48, 3 * 14) + 14 = 62 to 694. Four texts would drop it by max(48, 56) + 14 = 70.
            const double pageHeight = 792, margin = 36, swatchSize = 48, lineHeight = 14, textLeft = margin + swatchSize + 12;
            var directives = new List<PdfDrawDirective>();
            var top = pageHeight - margin;
            foreach (Color color in _palette.Colors)
            {
                var srgb = color.AutoColorValues.Srgb;
                directives.Add(new PdfDrawBoxDirective(System.Windows.Media.Colors.Black, System.Windows.Media.Color.FromRgb(srgb.R, srgb.G, srgb.B),
                    PdfDrawBoxOptions.FillAndOutline, 1, margin, top, swatchSize, swatchSize));

                var texts = new List<string> { color.DisplayName };
                // CMYK lines are left out for colors without CMYK values, so such colors get fewer
                // text rows and, past three rows, a shorter block.
                texts.AddRange(SelectedColorSpaces.Where(line => line.ColorSpace != ColorSpaces.Cmyk || color.AutoColorValues.HasCmyk)
                    .Select(line => GetPreviewLine(color, line.ColorSpace)));
                for (var i = 0; i < texts.Count; i++)
                {
                    // Row 0 is the name in bold, and the value rows follow in plain Helvetica,
                    // each capped at one line.
                    directives.Add(new PdfDrawTextDirective(texts[i], System.Windows.Media.Colors.Black, i == 0 ? PdfFonts.HelveticaBold : PdfFonts.Helvetica, 11,
                        maxLines: 1, xOffset: textLeft, yOffset: top - (i + 1) * lineHeight, maxWidth: 612 - margin - textLeft));
                }
                top -= Math.Max(swatchSize, texts.Count * lineHeight) + lineHeight;
            }
            _pdfUtility.DrawDirectivesToNewFile(filePath, directives);
        }

        #region Commands

        public ICommand AddColorSpaceCommand
        {
            get
            {
                return _addColorSpaceCommand ?? (_addColorSpaceCommand = new RelayCommand(AddColorSpace, CanAddColorSpace));
            }
        }
        /// <summary>
        /// Allows another line only while there are fewer lines than available color spaces. Lines
        /// may repeat a color space, so this caps the count rather than the choice.
        /// </summary>
        private bool CanAddColorSpace()
        {
            var numOfAvailableStyles = AvailableColorSpaces.Count(x => x.IsAvailable);
            return SelectedColorSpaces.Count < numOfAvailableStyles;
        }
        private void AddColorSpace(object targetLineObj)
        {
            var targetLine = (ColorSpaceLine) targetLineObj;
            // The new line goes right after the target. A target that is not in the list gives
            // IndexOf -1, so the new line goes to the front. New lines always start as HTML.
            var targetLineIndex = SelectedColorSpaces.IndexOf(targetLine) + 1;
            InsertColorSpaceLine(ColorSpaces.Html, targetLineIndex);
        }

        public ICommand RemoveColorSpaceCommand
        {
            get
            {
                return _removeColorSpaceCommand ?? (_removeColorSpaceCommand = new RelayCommand(RemoveColorSpace, CanRemoveColorSpace));
            }
        }
        private bool CanRemoveColorSpace()
        {
            // Enabled only while two or more lines exist, so removal through the command leaves at
            // least one line.
            return SelectedColorSpaces.Count > 1;
        }
        private void RemoveColorSpace(object targetLineObj)
        {
            var targetLine = (ColorSpaceLine)targetLineObj;
            // Unhooked first so a later change to the detached line no longer edits PreviewLines.
            targetLine.ColorSpaceUpdated -= OnLineColorSpaceUpdated;
            var targetLineIndex = SelectedColorSpaces.IndexOf(targetLine);

            SelectedColorSpaces.RemoveAt(targetLineIndex);
            PreviewLines.RemoveAt(targetLineIndex);
        }

        public ICommand ContinueCommand
        {
            get
            {
                return _continueCommand ?? (_continueCommand = new RelayCommand(Continue));
            }
        }
        private void Continue()
        {
            // The flag is set before the view closes, so it is already settled once closing
            // finishes.
            ProceedWithExport = true;
            CloseView();
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel));
            }
        }
        private void Cancel()
        {
            ProceedWithExport = false;
            CloseView();
        }

        private void CloseView()
        {
            View.Close();
        }
        #endregion Commands

        /// <summary>
        /// One chosen color space in the export list. Setting ColorSpace, including in the
        /// constructor, passes ColorSpaceUpdated and this line to the delegate helper's
        /// BeginInvoke. During construction no handler is hooked yet, because InsertColorSpaceLine
        /// subscribes only after the line is created.
        /// </summary>
        public class ColorSpaceLine
        {
            // The program's one delegate helper (it is an injected singleton, no longer a static class).
            private static IDelegateHelper DelegateHelper => InjectionContainerHolder.GetInstance<IDelegateHelper>();
            private ColorSpaces _colorSpace;
            public event Action<ColorSpaceLine> ColorSpaceUpdated;

            public ColorSpaceLine(ColorSpaces colorSpace)
            {
                ColorSpace = colorSpace;
            }

            public ColorSpaces ColorSpace
            {
                get
                {
                    return _colorSpace;
                }

                set
                {
                    _colorSpace = value;
                    DelegateHelper.BeginInvoke(ColorSpaceUpdated, this);
                }
            }

            public override string ToString()
            {
                return ColorSpace.ToString();
            }
        }
    }
}
