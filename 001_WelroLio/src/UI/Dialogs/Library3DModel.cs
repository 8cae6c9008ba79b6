/*
 * Feeds a 3D color view by turning the colors of the current source palette into ColorInfo
 * records, reporting which of them is selected, building a window title and giving the grid
 * background color. The source is the item tracker's top-level palette whenever that tracker has
 * top-level palette items, and otherwise the palette tracker's palette; Colors and Title make that
 * same choice. Nothing is cached, so each property read rebuilds its value from the trackers. The
 * change handlers therefore only raise property names and let bindings read again.
 * SelectionIndexChanged passes a chosen index out to its subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ColorPickerLib;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Properties;
using WelroLio.Core.Utility;
using WelroLio.UI.Models;

namespace WelroLio.UI.Dialogs
{
    [InjectedSingleton]
    public class Library3DModel : ViewModelBase,
        ILibrary3DModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the class loads, so a later change to the logging setup does not switch
        /// these error messages on or off.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IItemStateTracker _itemStateTracker;
        private readonly ISelectedIlluminantProvider _illuminantProvider;
        private readonly IOptionsModel _optionsModel;

        public event Action<int> SelectionIndexChanged;

        public Library3DModel(IPaletteStateTracker paletteStateTracker,
            IItemStateTracker itemStateTracker,
            ISelectedIlluminantProvider initialSelectedIlluminantProvider,
            IOptionsModel optionsModel)
        {
            _paletteStateTracker = paletteStateTracker;
            _itemStateTracker = itemStateTracker;
            _illuminantProvider = initialSelectedIlluminantProvider;
            _optionsModel = optionsModel;

            // Runs after all four fields are set because it subscribes to three of them; OnDispose
            // removes the same three handlers.
            RegisterListeners();
        }

        protected override void OnDispose()
        {
            _paletteStateTracker.PropertyChanged -= OnPaletteStateTrackerPropertyChanged;
            _itemStateTracker.PropertyChanged -= OnItemStateTrackerPropertyChanged;
            _illuminantProvider.PropertyChanged -= OnIlluminantStateTrackerChanged;
        }

        private void RegisterListeners()
        {
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
            _itemStateTracker.PropertyChanged += OnItemStateTrackerPropertyChanged;
            _illuminantProvider.PropertyChanged += OnIlluminantStateTrackerChanged;
        }

        /// <summary>
        /// Only a SelectedIlluminant change matters here; raising both names makes bindings rebuild
        /// the list and look up the selection again from the current color values.
        /// </summary>
        private void OnIlluminantStateTrackerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIlluminant")
            {
                NotifyPropertyChanged("ColorInfoList");
                NotifyPropertyChanged("SelectedColorIndex");
            }
        }

        /// <summary>
        /// A new top-level palette raises only ColorInfoList; Library3DViewModel raises Title
        /// whenever ColorInfoList changes, so the title still follows. CurrentItemBasedTitle raises
        /// Title directly.
        /// </summary>
        private void OnItemStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TopLevelPalette")
            {
                NotifyPropertyChanged("ColorInfoList");
                return;
            }

            if (e.PropertyName == "CurrentItemBasedTitle")
            {
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// A palette gaining or losing colors refreshes both the list and the selection, while a
        /// new selected color refreshes only the selection. GridBackgroundColor maps to BackColor,
        /// whose value comes from the options model rather than from this tracker.
        /// </summary>
        private void OnPaletteStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasSelectedPaletteWithColors")
            {
                NotifyPropertyChanged("ColorInfoList");
                NotifyPropertyChanged("SelectedColorIndex");
                return;
            }

            if (e.PropertyName == "HasSelectedColor")
            {
                NotifyPropertyChanged("SelectedColorIndex");
                return;
            }

            if (e.PropertyName == "GridBackgroundColor")
            {
                NotifyPropertyChanged("BackColor");
            }
        }

        /// <summary>
        /// Builds a new list on every read. Colors without color values are logged and skipped, and
        /// colors missing a display Lab or RGB are skipped silently. Once any color is dropped,
        /// list positions can differ from positions in Colors.
        /// </summary>
        public IList<ColorInfo> ColorInfoList
        {
            get
            {
                var colorInfoList = new List<ColorInfo>();
                var colors = Colors;
                foreach (var color in colors)
                {
                    if (!color.HasColorValues)
                    {
                        if(IsLogErrorEnabled)
                        {
                            Log.ErrorFormat("Unable to generate 3D view for color [{0}] because it lacks color data.", color);
                        }
                        continue;
                    }
                    var LabValue = color.AutoColorValues.DisplayLab;
                    var RgbValue = color.AutoColorValues.DisplayRgb;
                    if (RgbValue == null || LabValue == null)
                    {
                        continue;
                    }
                    // Passed in this order: an empty first string, the name, then Lab as A, B, L
                    // and RGB as R, G, B.
                    var colorInfo = new ColorInfo(
						"",
                        color.Name, LabValue.A, LabValue.B, LabValue.L, RgbValue.R,
                        RgbValue.G, RgbValue.B);
                    colorInfoList.Add(colorInfo);
                }

                return colorInfoList;
            }
        }

        /// <summary>
        /// Gives -1 when the source has no colors. Otherwise it gives the position of the palette
        /// tracker's current color in Colors, which IndexOf also makes -1 when that color is not
        /// there.
        /// </summary>
        public int SelectedColorIndex
        {
            get
            {
                int selectedColorIndex = -1;
                var colors = Colors;
                if (colors.Count > 0)
                {
                    selectedColorIndex = colors.IndexOf(_paletteStateTracker.Color);
                }
                return selectedColorIndex;
            }
            set
            {
                // Negative values, such as -1 for a cleared selection, are dropped and raise
                // nothing.
                if (value >= 0)
                {
                    SelectionIndexChanged(value);
                }
            }
        }

        /// <summary>
        /// Picks the source the same way as Colors. When that source is null it returns an empty
        /// string without applying the title resource format.
        /// </summary>
        public string Title
        {
            get
            {
                string sourceName = string.Empty;

                if (_itemStateTracker.HasTopLevelPaletteItems)
                {
                    if (_itemStateTracker.TopLevelPalette == null)
                    {
                        return sourceName;
                    }

                    sourceName = _itemStateTracker.TopLevelPalette.Name;
                }
                else
                {
                    if (_paletteStateTracker.Palette == null)
                    {
                        return sourceName;
                    }

                    sourceName = _paletteStateTracker.Palette.Name;
                }

                return string.Format(Resources.Library3DViewModel_Title, sourceName);
            }
        }

        public System.Windows.Media.Color BackColor
        {
            get
            {
                return _optionsModel.GridBackgroundColor;
            }
        }

        /// <summary>
        /// Copies the source palette's colors into a new list on each call, and an absent palette
        /// gives an empty list. Cast&lt;Color&gt; throws InvalidCastException if an entry is not a
        /// Color.
        /// </summary>
        private List<Color> Colors
        {
            get
            {
                var colors = new List<Color>();
                if (_itemStateTracker.HasTopLevelPaletteItems)
                {
                    if (_itemStateTracker.TopLevelPalette == null)
                    {
                        return colors;
                    }
                    colors.AddRange(
                        _itemStateTracker.TopLevelPalette.Colors.Cast<Color>());
                }
                else
                {
                    if (_paletteStateTracker.Palette == null)
                    {
                        return colors;
                    }

                    colors.AddRange(
                        _paletteStateTracker.Palette.Colors.Cast<Color>());
                }
                return colors;
            }
        }


    }
}
