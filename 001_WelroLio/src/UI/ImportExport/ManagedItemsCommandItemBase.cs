using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using PrilaRo.Views;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.ImportExport;
using WelroLio.UI.Models;
using System;
using System.ComponentModel;

namespace WelroLio.UI.ImportExport
{
    /// <summary>
    /// Base implementation of a top-level export command that increases menu depth under the export command to
    /// include items for each palette which is available for export.
    /// </summary>
    /// <typeparam name="T">Core item type.</typeparam>
    public abstract class ManagedItemsCommandItemBase<T> : ViewModelBase, IManagedItemsCommandItemBase where T : class, INamedIdentifiedItem
    {
        /// <summary>
        /// Nested class which handles managing a palette command
        /// <seealso cref="AppExportCommandPaletteTarget"/>
        /// </summary>
        private class ManagerCommandPaletteTarget : IAppExportCommandPaletteTarget
        {
            private readonly ManagedItemsCommandItemBase<T> _parentItem;

            public ManagerCommandPaletteTarget(ManagedItemsCommandItemBase<T> parentItem)
            {
                _parentItem = parentItem;
            }

            /// <summary>
            /// <see cref="WelroLio.UI.Views.ISeparatableItem.IsSeparator"/>
            /// </summary>
            public bool IsSeparator
            {
                get { return false; }
            }


            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.Configure"/>
            /// </summary>
            public IAppExportCommandPaletteTarget Configure(IPalette palette, IColorSpec lightingSpec,
                IAppExportPlugin plugin, System.Windows.Controls.Image image, ColorExportTypes exportType,
                Type appPluginExportCommandItemType)
            {
                // These targets are built directly by the parent class, never configured through
                // the container path.
                throw new NotSupportedException();
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.DisplayName"/>
            /// </summary>
            public string DisplayName { get; set; }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.TargetCommands"/>
            /// </summary>
            public IEnumerable<IAppExportCommandItem> TargetCommands
            {
                get { return null; } // No sub-menu items
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.ExportCommand"/>
            /// </summary>
            public ICommand ExportCommand
            {
                get { return _parentItem.ShowManagerCommand; }
            }
        }


        /// <summary>
        /// Nested class which handles exporting with a data item command
        /// <seealso cref="AppExportCommandPaletteTarget"/>
        /// </summary>
        private class LaunchItemCommandPaletteTarget : IAppExportCommandPaletteTarget
        {
            private readonly ManagedItemsCommandItemBase<T> _parentItem;
            private readonly T _dataItem;
            private readonly ICommandHandler _commandHandler;
            private ICommand _exportCommand;

            public LaunchItemCommandPaletteTarget(ManagedItemsCommandItemBase<T> parentItem, T dataItem, ICommandHandler commandHandler)
            {
                _parentItem = parentItem;
                _dataItem = dataItem;
                _commandHandler = commandHandler;
            }

            /// <summary>
            /// <see cref="WelroLio.UI.Views.ISeparatableItem.IsSeparator"/>
            /// </summary>
            public bool IsSeparator
            {
                get { return false; }
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.Configure"/>
            /// </summary>
            public IAppExportCommandPaletteTarget Configure(IPalette palette, IColorSpec lightingSpec, IAppExportPlugin plugin, 
                System.Windows.Controls.Image image, ColorExportTypes exportType, Type appPluginExportCommandItemType)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.DisplayName"/>
            /// </summary>
            public string DisplayName
            {
                get { return _dataItem.Name; }
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.TargetCommands"/>
            /// </summary>
            public IEnumerable<IAppExportCommandItem> TargetCommands
            {
                get { return null; }
            }

            /// <summary>
            /// <see cref="IAppExportCommandPaletteTarget.ExportCommand"/>
            /// </summary>
            public ICommand ExportCommand
            {
                get
                {
                    // The command is created lazily once per target, so repeated
                    // RaiseCanExecuteChanged calls refer to the same instance.
                    return _exportCommand ?? (_exportCommand = _commandHandler.CreateCommand(ExportUsingDataItem, CanExportUsingDataItem));
                }
            }

            private bool CanExportUsingDataItem(object arg)
            {
                return _parentItem.CanExportUsingDataItem(_dataItem);
            }

            private void ExportUsingDataItem(object arg)
            {
                _parentItem.ExportUsingDataItem(_dataItem);
            }
        }


        private readonly ICommandHandler _commandHandler;
        private ICommand _exportCommand;
        private ObservableCollection<IAppExportCommandPaletteTarget> _paletteTargets;
        private bool _isGeneratingPaletteTargets;
        private ICommand _showManagerCommand;

        /// <summary>
        /// Gets the list of core data items, of this type. Implemented by derived class.
        /// </summary>
        protected abstract IList<T> GetDataItems();

        /// <summary>
        /// Gets the display name for the manager item in <see cref="PaletteTargets"/>. Implemented by derived class.
        /// </summary>
        protected abstract string ManagerItemDisplayName { get; }

        /// <summary>
        /// Shows the manager, as triggered by ShowManagerCommand. Implemented by derived class.
        /// </summary>
        /// <param name="arg">Command arg.</param>
        protected abstract void ShowManager(object arg);

        /// <summary>
        /// Initializes an export for a core data item. Implemented by derived class.
        /// <para/>
        /// When implementing, first be sure <see cref="CanExportUsingDataItem"/> indicates <paramref name="dataItem"/> is exportable.
        /// Then proceed with a call to <see cref="IAppExportPlugin.Export"/> on the relevant plugin.
        /// </summary>
        /// <param name="dataItem">Data item to export.</param>
        protected abstract void ExportUsingDataItem(T dataItem);

        /// <summary>
        /// Gets if an export can be initialized for a core data item. Implemented by derived class.
        /// <para/>
        /// When implementing, be sure to call the base class function before your own checks.
        /// </summary>
        /// <param name="dataItem">Data item to export.</param>
        protected virtual bool CanExportUsingDataItem(T dataItem) // to be overridden by implementer of this base class
        {
            return dataItem != null;
        }

        /// <summary>
        /// Constructor for derived class.
        /// </summary>
        /// <param name="commandHandler">Command handler dependency.</param>
        protected ManagedItemsCommandItemBase(ICommandHandler commandHandler)
        {
            _commandHandler = commandHandler;
        }

        /// <summary>
        /// <see cref="WelroLio.UI.Views.ISeparatableItem.IsSeparator"/>
        /// </summary>
        public bool IsSeparator
        {
            get { return false; }
        }

        /// <summary>
        /// <see cref="IAppExportCommandItem.DisplayName"/>
        /// <para/>
        /// Virtual for derived classes in addition to standard property implementation.
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// <see cref="IAppExportCommandItem.Icon"/>
        /// </summary>
        public Image Icon { get; set; }


        /// <summary>
        /// <see cref="IAppExportCommandItem.Palette"/>
        /// </summary>
        public IPalette Palette { get; private set; }

        /// <summary>
        /// <see cref="IAppExportCommandItem.LightingSpec"/>
        /// </summary>
        public IColorSpec LightingSpec { get; private set; }

        /// <summary>
        /// <see cref="IAppExportCommandItem.Configure"/>
        /// </summary>
        public void Configure(IPalette palette, IColorSpec lightingSpec)
        {
            Palette = palette;
            LightingSpec = lightingSpec; // If null, is checked against CanExecute in ExtensibleExportCommandMapper, so not needed here
        }


        /// <summary>
        /// <see cref="IAppExportCommandItem.ExportCommand"/>
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = _commandHandler.CreateCommand(Export, CanExport));
            }
        }

        /// <summary>
        /// Enabled only after Configure has supplied a palette and while the derived class reports
        /// the top-level item as enabled.
        /// </summary>
        private bool CanExport(object arg)
        {
            // Because both the top-level export command and IManagedItemsCommandItemBase are retrieved via container lookups,
            // they are guaranteed to both be injected into the same ExtensibleExportCommandMapper and receive the same call here
            var isExportable = Palette != null && IsTopLevelItemEnabled;
            return isExportable;
        }

        /// <summary>
        /// Determines if the implementing top-level class is shown as enabled, i.e., it should not be thought of as
        /// a fake parent item.
        /// <para/>
        /// Virtual for derived classes. This is probably overkill, as we probably shouldn't ever be making MRU items,
        /// or if we did, their core type would be the same as MRU.
        /// </summary>
        protected virtual bool IsTopLevelItemEnabled { get { return true; } }

        /// <summary>
        /// Empty handler for parent export command.
        /// </summary>
        /// <param name="arg">Command arg.</param>
        private static void Export(object arg)
        {
            // Do nothing - top-level item simply exists to create palette target submenu
        }

        /// <summary>
        /// Gets the palette target submenu, which is the set of items which launch the manager plus export using
        /// items corresponding to a IList{T} of core type implemented by derived class.
        /// </summary>
        public ObservableCollection<IAppExportCommandPaletteTarget> PaletteTargets
        {
            get
            {
                // Built lazily and cached. When the top-level item is disabled this returns null
                // and nothing is cached, so generation is tried again on each read.
                return _paletteTargets ?? GeneratePaletteTargets();
            }
        }

        private ObservableCollection<IAppExportCommandPaletteTarget> GeneratePaletteTargets()
        {
            if (!IsTopLevelItemEnabled)
            {
                return null;
            }

            // The flag stops ResetPaletteTargets from clearing the list while it is being filled,
            // for example when GetDataItems raises change events.
            _isGeneratingPaletteTargets = true;

            _paletteTargets = new ObservableCollection<IAppExportCommandPaletteTarget>
            {
                new ManagerCommandPaletteTarget(this)
                {
                    DisplayName = ManagerItemDisplayName
                }
            };

            var dataItems = GetDataItems();
            // The separator is added only when data items exist, so an empty list gives a submenu
            // holding just the manager entry.
            if (dataItems.Count > 0)
            {
                _paletteTargets.Add(new SeparatorAppExportCommandPaletteTarget());
                foreach (var dataItem in dataItems)
                {
                    _paletteTargets.Add(new LaunchItemCommandPaletteTarget(this, dataItem, _commandHandler));
                }
            }

            _isGeneratingPaletteTargets = false;

            return _paletteTargets;
        }

        /// <summary>
        /// Regenerates the submenu on demand, for callers that know that core item change events have occurred.
        /// </summary>
        protected void ResetPaletteTargets()
        {
            // A reset requested during generation is dropped rather than postponed, so changes
            // made at that moment do not trigger a rebuild.
            if (_isGeneratingPaletteTargets)
            {
                return;
            }

            // Clearing the cache and then raising PaletteTargets makes bindings read the property
            // again, which rebuilds the list from the current data items.
            _paletteTargets = null;
            NotifyPropertyChanged("PaletteTargets");
            _commandHandler.RaiseCanExecuteChanged(ExportCommand);
        }

        private ICommand ShowManagerCommand
        {
            get
            {
                return _showManagerCommand ?? (_showManagerCommand = _commandHandler.CreateCommand(ShowManager, CanShowManager));
            }
        }

        /// <summary>
        /// Gets if the manager can be shown. Implemented by derived class.
        /// </summary>
        /// <param name="arg">Command arg.</param>
        protected virtual bool CanShowManager(object arg)
        {
            return true;
        }

        /// <summary>
        /// Workaround for CanExecute not getting propagated correctly.
        /// </summary>
        protected void UpdateCanExecuteState()
        {
            // Reading PaletteTargets here may rebuild the list; it throws if the top-level item is
            // disabled, because the property then returns null.
            foreach (var paletteTarget in PaletteTargets)
            {
                _commandHandler.RaiseCanExecuteChanged(paletteTarget.ExportCommand);
            }
        }
    }
}
