/*
 * Backs a menu entry that exports the configured palette through one app export plugin. Configure
 * sets the palette and lighting spec, rebuilds the palette targets and refreshes the command's
 * enabled state. When palette targets are requested, the entry offers an Original target and, for
 * a fully bridged palette, a Bridge target, and hides its own icon. ExportCommand starts an export
 * through the shared starter with the configured type and color space.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.ImportExport
{
	public class AppPluginExportCommandItem : ViewModelBase, IAppPluginExportCommandItem
	{
		private readonly IAppExportPlugin _appExportPlugin;
		private readonly IInjectionContainer _injectionContainer;
	    private readonly ICommandHandler _commandHandler;
		private readonly IAppExportStarter _appExportStarter;

		private bool _hasPaletteTargets;
		/// <summary>
		/// Both stay NotSet unless ConfigureExportTargets supplies them, and are passed on to the
		/// starter unchanged.
		/// </summary>
		protected ColorExportTypes _exportType;
		protected ColorSpaces _colorSpace;
		private Image _icon;
		private ICommand _exportCommand;
		private ObservableCollection<IAppExportCommandPaletteTarget> _paletteTargets;

		public AppPluginExportCommandItem(IAppExportPlugin appExportPlugin, IInjectionContainer injectionContainer, 
			ICommandHandler commandHandler, IAppExportStarter appExportStarter)
		{
		    _appExportPlugin = appExportPlugin;
		    _injectionContainer = injectionContainer;
		    _commandHandler = commandHandler;
		    _appExportStarter = appExportStarter;
		}

		public void ConfigureExportTargets(bool hasPaletteTargets, ColorExportTypes exportType = ColorExportTypes.NotSet,
                                           ColorSpaces colorSpace = ColorSpaces.NotSet)
		{
			_hasPaletteTargets = hasPaletteTargets;
			_exportType = exportType;
			_colorSpace = colorSpace;
		}

		public bool IsSeparator
		{
			get { return false; }
		}

		public string DisplayName { get; set; }

		public override string ToString()
		{
			return DisplayName;
		}
		
		public Type AppPluginExportCommandItemType { get; set; }

        public Image Icon
		{
			get
			{
				// With palette targets the icon is handed to each target instead, so the item
				// itself shows none.
				return _hasPaletteTargets 
				    ? null 
					: _icon;
			}
			set
			{
				_icon = value;
			}
		}

		public ICommand ExportCommand
		{
		    // Created on first access and reused, so RaiseCanExecuteChanged in Configure refers to
		    // the same command the view is bound to.
		    get { return _exportCommand ?? (_exportCommand = _commandHandler.CreateCommand(ExportUsingPlugin, CanExportUsingPlugin)); }
		}

		private bool CanExportUsingPlugin(object arg)
		{
			// Disabled until Configure supplies a palette, and afterwards only enabled if the
			// plugin accepts that palette.
			var canExport = Palette != null && _appExportPlugin.IsAvailableForPalette(Palette, false);
			return canExport;
		}

	    protected virtual void ExportUsingPlugin(object arg)
		{
			// Exports from this entry pass no workflow state, default folder or completion
			// callback.
			_appExportStarter.BeginExportUsingPlugin(_appExportPlugin, Palette, _exportType, _colorSpace, LightingSpec, null, null, null);
	    }
        
		public ObservableCollection<IAppExportCommandPaletteTarget> PaletteTargets
		{
			get
			{
				// When generation produced null, the field stays null and every read generates
				// again.
				return _paletteTargets ?? GeneratePaletteTargets();
			}
		}

		private ObservableCollection<IAppExportCommandPaletteTarget> GeneratePaletteTargets()
		{
			// No targets unless they were requested and the plugin can export the current palette.
			if (!_hasPaletteTargets || !CanExportUsingPlugin(null))
			{
				return _paletteTargets = null;
			}

			var instance = _injectionContainer.GetInstance<IAppExportCommandPaletteTarget>().Configure(Palette, LightingSpec, _appExportPlugin, 
                _icon, ColorExportTypes.Original, AppPluginExportCommandItemType);
			var originalTarget = new ObservableCollection<IAppExportCommandPaletteTarget>
				{
					instance
				};

			// The Original target is always first; a Bridge target follows only for a palette with
			// a bridge-to item and complete bridge info, and only if that target yields any
			// commands.
			if (Palette.HasBridgeToItem && Palette.IsBridgeInfoComplete)
			{
				var bridgeTarget = _injectionContainer.GetInstance<IAppExportCommandPaletteTarget>().Configure(Palette, LightingSpec, _appExportPlugin,
				    _icon, ColorExportTypes.Bridge, AppPluginExportCommandItemType);
				
                if (bridgeTarget.TargetCommands.Any())
				{
					originalTarget.Add(bridgeTarget);
				}
			}

			return _paletteTargets = originalTarget;
		}

		private void RegeneratePaletteTargets()
		{
			GeneratePaletteTargets();
			// Generation raises no notification itself, so bindings are told here that the
			// collection was replaced.
			NotifyPropertyChanged("PaletteTargets");
		}

		#region IAppExportCommandItem Members

		public IPalette Palette { get; private set; }
		public IColorSpec LightingSpec { get; private set; }

		public void Configure(IPalette palette, IColorSpec lightingSpec)
		{
			Palette = palette;
			LightingSpec = lightingSpec;
			RegeneratePaletteTargets();
			_commandHandler.RaiseCanExecuteChanged(ExportCommand);
		}

		#endregion
	}
}
