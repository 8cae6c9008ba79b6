/*
 * Keeps track of the extra windows opened over the main window. Browse windows are keyed by
 * palette, windows for search results and images are keyed by item, and single-instance dialogs
 * are held in a list. The Browse methods activate a matching open window if there is one;
 * otherwise they create a window owned by the main window and hook OnClosing, which removes the
 * window from its collection and disposes it. Removals under the four palette roots and explicit
 * color lists close the windows that depend on them. Focus changes show or hide every tracked
 * window, unless HideBrowseWindowsAndExecute is holding them hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Command;
using WelroLio.UI.Dialogs;

namespace WelroLio.Core
{
	[InjectedSingleton]
	public partial class BrowsePaletteLauncher : DisposableBase, IBrowsePaletteLauncher
	{
		private readonly IItemStateTracker _itemStateTracker;
		private readonly IFocusManager _focusManager;
		private readonly IBrowsePaletteTracker _browsePaletteTracker;
		private readonly ICommandRegistrar _commandRegistrar;
		private readonly IDispatcherWrapper _dispatcherWrapper;

		/// <summary>
		/// Browse windows keyed by the palette they show; the window's PaletteNamer DataContext
		/// carries that same palette back to OnClosing so the entry can be removed.
		/// </summary>
		private readonly Dictionary<Palette, Window> _currentPaletteWindows;
		/// <summary>
		/// Windows keyed by search-result container or image item; OnClosing recovers the key from
		/// the DataContext, which is either the item itself or the image model's ImagePaletteItem.
		/// </summary>
		private readonly Dictionary<IItem, Window> _currentItemWindows;
		/// <summary>
		/// Open single-instance dialogs; ShowOrHideSingletonWindow keeps at most one per dialog
		/// type.
		/// </summary>
		private readonly IList<Window>_currentWindows;

		public BrowsePaletteLauncher(IItemStateTracker itemStateTracker, IFocusManager focusManager, IBrowsePaletteTracker browsePaletteTracker, ICommandRegistrar commandRegistrar, IDispatcherWrapper dispatcherWrapper)
		{
			_itemStateTracker = itemStateTracker;
			_focusManager = focusManager;
			_browsePaletteTracker = browsePaletteTracker;
			_commandRegistrar = commandRegistrar;
			_dispatcherWrapper = dispatcherWrapper;

			_currentPaletteWindows = new Dictionary<Palette, Window>();
			_currentItemWindows = new Dictionary<IItem, Window>();
			_currentWindows = new List<Window>();

			// Handlers are attached at construction, and OnDispose detaches the same five.
			RegisterListeners();
		}

		private void RegisterListeners()
		{
			// Only the direct children of these four roots are watched; deeper items reach
			// HandleRemoveOfItem only when a removed container is walked.
			_itemStateTracker.BridgePalettesRootItem.Items.CollectionChanged += OnItemsCollectionChanged;
			_itemStateTracker.DevicePalettesRootItem.Items.CollectionChanged += OnItemsCollectionChanged;
			_itemStateTracker.ResourcePalettesRootItem.Items.CollectionChanged += OnItemsCollectionChanged;
			_itemStateTracker.UserPalettesRootItem.Items.CollectionChanged += OnItemsCollectionChanged;

			_focusManager.FocusChanged += HandleFocusChanged;
		}

		protected override void OnDispose()
		{
			_itemStateTracker.BridgePalettesRootItem.Items.CollectionChanged -= OnItemsCollectionChanged;
			_itemStateTracker.DevicePalettesRootItem.Items.CollectionChanged -= OnItemsCollectionChanged;
			_itemStateTracker.ResourcePalettesRootItem.Items.CollectionChanged -= OnItemsCollectionChanged;
			_itemStateTracker.UserPalettesRootItem.Items.CollectionChanged -= OnItemsCollectionChanged;
			_focusManager.FocusChanged -= HandleFocusChanged;
		}

		private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Remove actions close windows; every other action is ignored here.
			if(e.Action == NotifyCollectionChangedAction.Remove)
			{
				for(int i = 0; i < e.OldItems.Count; i++)
				{
					var item = e.OldItems[i] as IItem;
					HandleRemoveOfItem(item);
				}
			}
		}

		private void HandleRemoveOfItem(IItem item)
		{
			// An item with its own window is closed directly, and its children are not walked in
			// that case.
			if(_currentItemWindows.ContainsKey(item))
			{
				var window = _currentItemWindows[item];
				// Close raises OnClosing, which already removes this key, so the Remove below
				// finds nothing and returns false.
				window.Close();
				_currentItemWindows.Remove(item);
			}
			else
			{
                // A removed container is walked recursively, so windows for palettes anywhere
                // beneath it are closed too.
                var containerItem = item as ContainerItem;
                if(containerItem != null)
                {
                    foreach(var containerSubItem in containerItem.Items)
                    {
                        HandleRemoveOfItem(containerSubItem);
                    }
                }
                else
                {
                    var paletteItem = item as PaletteItem;
                    if(paletteItem != null)
                    {
                        HandleRemoveForPalette(paletteItem);
                    }
                }
			}
		}

        private void HandleRemoveForPalette(PaletteItem paletteItem)
        {
            // Matches are collected first because CloseWindowsForFoundPalettes removes entries,
            // and a dictionary cannot change while it is being enumerated.
            var palettesToRemove = new List<Palette>();
            var targetPalette = paletteItem.Palette;

            foreach(var currentPaletteWindow in
                _currentPaletteWindows)
            {
                var palette = currentPaletteWindow.Key;
                // A window is closed when it shows the removed palette itself, or a palette that
                // points to it through SourcePalette or SourceColorParentPalette.
                if(palette == targetPalette ||
                   palette.SourcePalette == targetPalette ||
                   palette.SourceColorParentPalette == targetPalette)
                {
                    palettesToRemove.Add(palette);
                }
            }

            CloseWindowsForFoundPalettes(palettesToRemove);
        }

		public bool IsBrowseAvailable
		{
			get
			{
			    // Browsing is allowed only while the main window, which owns every new window, is
			    // visible.
			    return GetNewWindowOwner().IsVisible;
			}
		}

		private static Window GetNewWindowOwner()
		{
			return Application.Current.MainWindow;
		}

		public void BrowsePalette(Palette palette)
		{
			// The order matters: an exact palette match comes first, then a window with an equal
			// source color and name, and only then the availability check, so existing windows are
			// still activated while the main window is hidden.
			if(_currentPaletteWindows.ContainsKey(palette))
			{
				_currentPaletteWindows[palette].Activate();
				return;
			}

			var foundWindow = FindCurrentWindowBySourceColor(palette);
			if(foundWindow != null)
			{
				foundWindow.Activate();
				return;
			}

			if(!IsBrowseAvailable)
			{
				return;
			}

			var browsePaletteWindow = CreateBrowsePaletteWindow();

			_currentPaletteWindows.Add(palette, browsePaletteWindow);

			browsePaletteWindow.Closing += OnClosing;
			// The PaletteNamer supplies the bound title and also lets OnClosing recognise this as
			// a palette window.
			browsePaletteWindow.DataContext = new PaletteNamer(palette);
			browsePaletteWindow.SetBinding(Window.TitleProperty, new Binding("NameWithSource"));
			// When the application is not focused, the window is registered but stays hidden;
			// HandleFocusChanged shows it once focus returns.
			if(_focusManager.IsFocused)
			{
				browsePaletteWindow.Show();
			}
		}

		private BrowsePaletteWindow CreateBrowsePaletteWindow()
		{
			var browsePaletteWindow = new BrowsePaletteWindow
										   {
											   Owner = GetNewWindowOwner()
										   };
			// Every browse window, whether for a palette or for search results, gets the browse
			// commands registered on it.
			_commandRegistrar.RegisterBrowseWindowCommands(browsePaletteWindow);
			return browsePaletteWindow;
		}

		private Window FindCurrentWindowBySourceColor(Palette palette)
		{
			// Without a source color there is nothing to match, so only exact palette keys can be
			// reused.
			if(palette.SourceColor == null)
			{
				return null;
			}
			foreach(var currentWindowContainer in _currentPaletteWindows)
			{
				var currentPalette = currentWindowContainer.Key;
				// Example: two distinct palette objects with the same SourceColor and the same
				// Name 'Blues' share one window, so a second request activates the first window.
				if(currentPalette.SourceColor == palette.SourceColor && currentPalette.Name == palette.Name)
				{
					return currentWindowContainer.Value;
				}
			}
			return null;
		}

		public void ShowOrHideRelations()
		{
			var wasOpen = ShowOrHideSingletonWindow<RelationsDialog>();
			// The tracker flag follows the dialog state: true after opening, false after closing
			// or when browsing is unavailable.
			_browsePaletteTracker.IsRelationWindowOpen = wasOpen;
		}

		public void ShowOrHideColorTags()
		{
			var wasOpen = ShowOrHideSingletonWindow<ColorTagsDialog>();
			_browsePaletteTracker.IsTagsWindowOpen = wasOpen;
		}

		public void ShowOrHideColorSimulation()
		{
			var wasOpen = ShowOrHideSingletonWindow<SimulationDialog>();
			_browsePaletteTracker.IsColorSimulationOpen = wasOpen;
		}

		public void ShowOrHide3DCloud()
		{
			var wasOpen = ShowOrHideSingletonWindow<Library3DDialog>();
			_browsePaletteTracker.Is3DCloudWindowOpen = wasOpen;
		}

		public void ShowOrHide3DBook()
		{
			var wasOpen = ShowOrHideSingletonWindow<Library3DBookDialog>();
			_browsePaletteTracker.Is3DBookWindowOpen = wasOpen;
		}

		public void BrowseSearchResults(ContainerItem searchContainerItem)
		{
			if(_currentItemWindows.ContainsKey(searchContainerItem))
			{
				_currentItemWindows[searchContainerItem].Activate();
				return;
			}

			if(!IsBrowseAvailable)
			{
				return;
			}

			var browsePaletteWindow = CreateBrowsePaletteWindow();

			_currentItemWindows.Add(searchContainerItem, browsePaletteWindow);

			browsePaletteWindow.Closing += OnClosing;
			// The container itself is the DataContext, so the title binds to its Name and
			// OnClosing finds it as an IItem.
			browsePaletteWindow.DataContext = searchContainerItem;
			browsePaletteWindow.SetBinding(Window.TitleProperty, new Binding("Name"));
			// Unlike BrowsePalette, search results are shown at once, whatever the focus state.
			browsePaletteWindow.Show();
		}

		public void BrowseImageItem(ImagePaletteItem imagePaletteItem)
		{
			if(_currentItemWindows.ContainsKey(imagePaletteItem))
			{
				_currentItemWindows[imagePaletteItem].Activate();
				return;
			}

			if(!IsBrowseAvailable)
			{
				return;
			}
			// An item without an image gets no window, and nothing is recorded for it.
			if(imagePaletteItem.Image == null)
			{
				return;
			}

			// The container builds the viewer model with the item as its argument; the model
			// becomes the DataContext so that OnClosing can reach the item through
			// ImagePaletteItem.
			var imageViewerModel = InjectionContainerHolder.GetInstanceWith<IImageViewerModel, ImagePaletteItem>(imagePaletteItem);
			Window browsePaletteWindow = new ImageViewerWindow(imageViewerModel)
											   {
												   Owner = GetNewWindowOwner()
											   };

			_currentItemWindows.Add(imagePaletteItem, browsePaletteWindow);
			browsePaletteWindow.Closing += OnClosing;
			browsePaletteWindow.DataContext = imageViewerModel;
			browsePaletteWindow.Show();
		}

		public void NotifyColorChanged()
		{
			foreach(var currentPaletteWindow in _currentPaletteWindows)
			{
				var palette = currentPaletteWindow.Key;
				// Only palettes that have a source color are told to refresh; all others are
				// skipped.
				if(palette.SourceColor != null)
				{
					palette.NotifyColorChanged();
				}
			}
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			// The DataContext decides which collection the window leaves, and each branch disposes
			// the window if it implements IDisposable.
			var window = (Window)sender;
			var paletteNamer = window.DataContext as PaletteNamer;
			if(paletteNamer != null)
			{
				_currentPaletteWindows.Remove(paletteNamer.Palette);
				DisposeWindow(window);
				return;
			}

			var item = window.DataContext as IItem;
			if(item != null)
			{
                _currentItemWindows.Remove(item);
                DisposeWindow(window);
                return;
			}

			var model = window.DataContext as IImageViewerModel;
			if(model != null)
			{
				_currentItemWindows.Remove(model.ImagePaletteItem);
				DisposeWindow(window);
				return;
			}

			// Single-instance dialogs are matched by reference, and their tracker flag is cleared
			// before they are removed.
			if(_currentWindows.Contains(window))
			{
				// Clear IsWindowOpen flag on close
				if(window is RelationsDialog)
				{
					_browsePaletteTracker.IsRelationWindowOpen = false;
				}
				else if(window is ColorTagsDialog)
				{
					_browsePaletteTracker.IsTagsWindowOpen = false;
				}
				else if(window is SimulationDialog)
				{
					_browsePaletteTracker.IsColorSimulationOpen = false;
				}
				else if(window is Library3DDialog)
				{
					_browsePaletteTracker.Is3DCloudWindowOpen = false;
				}
				else if(window is Library3DBookDialog)
				{
					_browsePaletteTracker.Is3DBookWindowOpen = false;
				}

				_currentWindows.Remove(window);
				DisposeWindow(window);
				return;
			}
			// A closing window that none of the collections tracks is treated as an error rather
			// than ignored.
			throw new ApplicationException("Unexpected type of window encountered in Closing handler.");
		}

		private static void DisposeWindow(Window window)
		{
			var disposable = window as IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Closes every palette window whose palette's SourceColor appears in the given list.
		/// </summary>
		public void CloseAllWindowsBasedOnColors(IList<Color> colors)
		{
			var palettesToRemove = new List<Palette>();
			foreach(var currentPaletteWindow in _currentPaletteWindows)
			{
				var palette = currentPaletteWindow.Key;
				if(colors.Contains(palette.SourceColor))
				{
					palettesToRemove.Add(palette);
				}
			}

			CloseWindowsForFoundPalettes(palettesToRemove);
		}

		private void CloseWindowsForFoundPalettes(IEnumerable<Palette> palettesToRemove)
		{
			foreach(var paletteToRemove in palettesToRemove)
			{
				// The key is expected to be present, because callers build the list from this
				// dictionary just before.
				var window = _currentPaletteWindows[paletteToRemove];
				// Close is routed through the dispatcher wrapper, while the dictionary entry is
				// removed here without waiting for OnClosing.
				_dispatcherWrapper.SafeDispatch(window.Close);
				_currentPaletteWindows.Remove(paletteToRemove);
			}
		}

		private void HandleFocusChanged(bool isFocused)
		{
			// While HideBrowseWindowsAndExecute runs, focus changes are ignored so that the
			// windows stay hidden during the block.
			if(!WindowStateExplicitlyControlled)
			{
				ShowOrHideWindows(isFocused);
			}
		}

		private bool WindowStateExplicitlyControlled { get; set; }

		private void ShowOrHideWindows(bool areVisible)
		{
			// All three collections are shown or hidden together, which includes palette windows
			// that were created hidden because focus was missing.
			ShowOrHideWindows(_currentPaletteWindows.Values, areVisible);
			ShowOrHideWindows(_currentItemWindows.Values, areVisible);
			ShowOrHideWindows(_currentWindows, areVisible);
		}

		private static void ShowOrHideWindows(IEnumerable<Window> windows, bool areVisible)
		{
			foreach(var paletteWindow in windows)
			{
				if(areVisible)
				{
					paletteWindow.Show();
				}
				else
				{
					paletteWindow.Hide();
				}
			}
		}

		public void HideBrowseWindowsAndExecute(System.Action block)
		{
			HideBrowseWindowsAndExecute(block, true);
		}

		public void HideBrowseWindowsAndExecute(System.Action block, bool restoreToVisible)
		{
			// The flag is set before hiding so that a focus change during the block cannot show
			// the windows again; the finally block clears it even if the block throws.
			WindowStateExplicitlyControlled = true;
			ShowOrHideWindows(false);
			try
			{
				block();
			}
			finally
			{
				// With restoreToVisible false, the windows stay hidden until the next focus change
				// shows them.
				if(restoreToVisible)
				{
					ShowOrHideWindows(true);
				}
				WindowStateExplicitlyControlled = false;
			}
		}

		private static bool IsWindowOfType<T>(Window eachWindow) where T : Window, new()
		{
			return eachWindow is T;
		}

		/// <summary>
		/// Closes the open dialog of this type, or opens one when none is open; returns whether the
		/// dialog is open afterwards.
		/// </summary>
		private bool ShowOrHideSingletonWindow<T>() where T : Window, new()
		{
			// The lookup uses a runtime type test, so an open subclass of T also counts as the
			// open dialog.
			var openWindow = _currentWindows.FirstOrDefault(IsWindowOfType<T>);
			if(openWindow != null)
			{
				// OnClosing removes the dialog from the list and clears its open flag.
				openWindow.Close();
				return false;
			}

			if(!IsBrowseAvailable)
			{
				return false;
			}

			// Built by the container, so the relations and tags dialogs get their collaborators (their fullest constructors).
			var window = InjectionContainerHolder.GetInstance<T>();
			// The owner is set before Show, which ties the dialog to the main window just like the
			// browse windows.
			window.Owner = GetNewWindowOwner();
			_currentWindows.Add(window);
			window.Closing += OnClosing;
			window.Show();
			return true;
		}
	}
}
