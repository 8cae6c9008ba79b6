/*
 * Builds one palette-target entry of the export menu for a given plugin and export type. Configure
 * must run first, because it stores the palette, lighting, plugin, icon, export type and command
 * item type that every other member reads. Each read of TargetCommands creates new command items
 * from the container, one per color space shared by the palette and the plugin. Those items are
 * sorted by their localized names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelroLio.Properties;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;
using WelroLio.UI.Views;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.UI.ImportExport
{
    public class AppExportCommandPaletteTarget : IAppExportCommandPaletteTarget
    {
        private readonly IPaletteColorSpaceUtility _paletteColorSpaceUtility;
        private readonly ILocalizedStringUtility _localizedStringUtility;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly IInjectionContainer _injectionContainer;
        private readonly IPaletteListModel _paletteListModel;

        /// <summary>
        /// All six of these fields are set only by Configure and stay null or default until it is
        /// called.
        /// </summary>
        private IPalette _palette;
        private IColorSpec _lightingSpec;
        private IAppExportPlugin _plugin;
        private Image _image;
        private ColorExportTypes _exportType;
        private Type _appPluginExportCommandItemType;

        public AppExportCommandPaletteTarget(IPaletteColorSpaceUtility paletteColorSpaceUtility, ILocalizedStringUtility localizedStringUtility, IDispatcherWrapper dispatcherWrapper, IPaletteListModel paletteListModel, IInjectionContainer injectionContainer)
        {
            _paletteColorSpaceUtility = paletteColorSpaceUtility;
            _localizedStringUtility = localizedStringUtility;
            _dispatcherWrapper = dispatcherWrapper;
            _injectionContainer = injectionContainer;
            _paletteListModel = paletteListModel;
        }

        /// <summary>
        /// Formats the plugin and export type, for example as "PluginName (Bridge)".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} ({1})", _plugin, _exportType);
        }

        /// <summary>
        /// <seealso cref="IAppExportCommandPaletteTarget.Configure"/>
        /// </summary>
        public IAppExportCommandPaletteTarget Configure(IPalette palette, IColorSpec lightingSpec, IAppExportPlugin plugin, Image image, ColorExportTypes exportType, 
            Type appPluginExportCommandItemType)
        {
            // Stores the values and returns this same instance, so creation and configuration can
            // be chained in one expression.
            _palette = palette;
            _lightingSpec = lightingSpec;
            _plugin = plugin;
            _image = image;
            _exportType = exportType;
            _appPluginExportCommandItemType = appPluginExportCommandItemType;
            return this;
        }

        /// <summary>
        /// <seealso cref="IAppExportCommandPaletteTarget.DisplayName"/>
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Any export type other than Original shows the palette's bridge item name, so
                // such palettes need a non-null BridgeToItem.
                if (_exportType != ColorExportTypes.Original)
                {
                    return String.Format(Resources.AppExportPaletteTarget_BridgeTargetDisplayName, _palette.BridgeToItem.Name);
                }
                return Resources.AppExportPaletteTarget_StandardTargetDisplayName;
            }
        }


        /// <summary>
        /// <seealso cref="IAppExportCommandPaletteTarget.TargetCommands"/>
        /// </summary>
        public IEnumerable<IAppExportCommandItem> TargetCommands
        {
            get
            {
                // Asks for bridged color spaces only when the type is exactly Bridge. Intersect
                // keeps distinct spaces the plugin also supports, so palette {RGB, Lab, CMYK} and
                // plugin {RGB, Lab} give RGB and Lab.
                var paletteColorSpaces = _paletteColorSpaceUtility.GetColorSpaces(_palette, _exportType == ColorExportTypes.Bridge, false);
                var pluginColorSpaces  = _plugin.SupportedColorSpaces;
                var colorSpaces        = paletteColorSpaces.Intersect(pluginColorSpaces);
                var exportCommandItems = new List<IAppExportCommandItem>();

                foreach (var colorSpace in colorSpaces)
                {
                    Func<Image> imageFactory = null;

                    // Lab is left out for palettes that are dependent or derived from one, which
                    // would reduce the example above to RGB alone.
                    if (colorSpace == ColorSpaces.Lab && _paletteListModel.IsDependentOrDerivedFromDependent(_palette))
                    {
                        continue;
                    }

                    // Resolves a new item of the configured type with the plugin as argument. That
                    // type must implement IAppPluginExportCommandItem, or the cast throws.
                    var item = (IAppPluginExportCommandItem)_injectionContainer.GetInstance(_appPluginExportCommandItemType, _plugin);
                    item.Configure(_palette, _lightingSpec);
                    item.ConfigureExportTargets(false, _exportType, colorSpace);
                    var displayName = _localizedStringUtility.GetLocalizedColorSpaceName(colorSpace);
                    item.DisplayName = displayName;
                    // When a source icon exists, each item gets its own Image sharing that source.
                    // The Image is created through the dispatcher wrapper's SafeDispatch.
                    if (_image != null)
                    {
                        _dispatcherWrapper.SafeDispatch(imageFactory ?? (imageFactory = () =>
                        {
                            return item.Icon = new Image { Source  = _image.Source };
                        }));
                    }
                    exportCommandItems.Add(item);
                }

                // Sorts ordinally by the localized display names, so the menu order follows the
                // current language.
                exportCommandItems.Sort((x1, x2) => String.Compare(x1.DisplayName, x2.DisplayName));

                return exportCommandItems;
            }
        }

        /// <summary>
        /// <seealso cref="IAppExportCommandPaletteTarget.ExportCommand"/>
        /// </summary>
        public ICommand ExportCommand
        {
            get { return null; } // No direct action; just contains child commands
        }

        /// <summary>
        /// <seealso cref="WelroLio.UI.Views.ISeparatableItem.IsSeparator"/>
        /// </summary>
        public bool IsSeparator
        {
            get { return false; } // Being a palette-based viewmodel, this isn't a separator
        }
    }
}
