/*
 * Builds and keeps the ordered list of targets a palette can be bridged to: a None entry, bridge
 * palettes named by system palettes, system palette sets, system palettes and, when allowed,
 * profiles grouped by color space. Each group that actually adds entries gets a separator and a
 * disabled header inserted in front of it. All changes to the lists run through WorkWithList,
 * which dispatches the work via the dispatcher wrapper and holds a lock. Reading BridgeToItems or
 * BridgePalettes fills the list when it is empty, and ClearList empties it so the next read
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using log4net;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
	public class BridgeToItemListManager : IBridgeToItemListManager
	{
		private readonly object _lockObject = new object();

		private readonly IPaletteStateTracker _paletteStateTracker;
		private readonly IBridgeFileLoader _bridgeFileLoader;
		private readonly IBridgeUtility _bridgeUtility;
		private readonly IAppLevelModel _appLevelModel;
		private readonly IDispatcherWrapper _dispatcherWrapper;
		private readonly IPaletteSetBuilder _paletteSetBuilder;
		private readonly IAppFileUtility _appFileUtility;

		/// <summary>
		/// Mixed list shown to the user, holding real targets alongside the header and separator
		/// placeholders.
		/// </summary>
		private readonly ObservableCollection<INamedBridgeItem> _bridgeToItems;
		private PaletteSet _allPalettesSet;

		/// <summary>
		/// Holds only the bridge palettes, in the same order as their entries in _bridgeToItems.
		/// AddBridgePaletteToList uses its count to work out where the next one goes.
		/// </summary>
		private readonly List<Palette> _bridgePalettes;
		/// <summary>
		/// Position just past the last system palette, recorded at the end of the system palette
		/// group. AddSystemPalette inserts there and advances it.
		/// </summary>
		private int _systemPaletteInsertIndex;

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;

		/// <summary>
		/// Raised through IDelegateHelper.BeginInvoke after each fill of the list.
		/// </summary>
		public event Action BridgeToItemListPopulated;

		public static readonly GenericNamedBridgeItem NoneBridgeToItem = new GenericNamedBridgeItem
			{
				Name = Properties.Resources.Bridging_None
			};
		/// <summary>
		/// One shared separator instance is inserted in front of every group, so the list can hold
		/// the same object several times.
		/// </summary>
		public static readonly GenericNamedBridgeItem SeparatorBridgeToItem = new GenericNamedBridgeItem
			{
				Name = "---",
				IsAvailable = false,
				IsSeparator = true
			};

		public BridgeToItemListManager(
			IPaletteStateTracker paletteStateTracker,
			IBridgeFileLoader bridgeFileLoader,
			IBridgeUtility bridgeUtility,
			IAppLevelModel appLevelModel,
			IDispatcherWrapper dispatcherWrapper,
			IPaletteSetBuilder paletteSetBuilder,
			IAppFileUtility appFileUtility)
		{
			_paletteStateTracker = paletteStateTracker;

			_bridgeFileLoader = bridgeFileLoader;
			_bridgeUtility = bridgeUtility;
			_appLevelModel = appLevelModel;
			_dispatcherWrapper = dispatcherWrapper;
			_paletteSetBuilder = paletteSetBuilder;
			_appFileUtility = appFileUtility;

			_bridgeToItems = new ObservableCollection<INamedBridgeItem>();
			_bridgePalettes = new List<Palette>();
		}

		/// <summary>
		/// Reading this property builds the list on first access or after ClearList.
		/// </summary>
		public ObservableCollection<INamedBridgeItem> BridgeToItems
		{
			get
			{
				FillEmptyBridgeToItemList();
				return _bridgeToItems;
			}
		}

		/// <summary>
		/// Unlike BridgeToItems, this does not trigger the fill, so it reads 0 until the list has
		/// been built.
		/// </summary>
		public int BridgeToItemCount
		{
			get { return _bridgeToItems.Count; }
		}

		public PaletteSet AllPalettesSet
		{
			// The found set is cached until ClearList. A null result is not cached, so the search
			// runs again on the next read.
			get { return _allPalettesSet ?? (_allPalettesSet = FindAllPalettesSet()); }
		}

		private PaletteSet FindAllPalettesSet()
		{
			foreach (var bridgeToItem in BridgeToItems)
			{
				var paletteSet = bridgeToItem as PaletteSet;
				if (paletteSet != null && paletteSet.PaletteSetType == PaletteSetTypes.AllPalettes)
					return paletteSet;
			}
			return null;
		}

		public List<Palette> BridgePalettes
		{
			get
			{
				FillEmptyBridgeToItemList();
				return _bridgePalettes;
			}
		}

		/// <summary>
		/// Does not trigger the fill either, unlike BridgePalettes.
		/// </summary>
		public int BridgePaletteCount
		{
			get { return _bridgePalettes.Count; }
		}

		public void ClearList()
		{
			WorkWithList(() =>
				{
					_bridgeToItems.Clear();
					_bridgePalettes.Clear();
					_allPalettesSet = null;
				});
		}

		/// <summary>
		/// Every change to both lists goes through here: first the dispatcher wrapper's
		/// SafeDispatch, then the lock.
		/// </summary>
		private void WorkWithList(Action workAction)
		{
			_dispatcherWrapper.SafeDispatch(
				() =>
				{
					lock (_lockObject)
					{
						workAction();
					}
				});
		}

		private void FillEmptyBridgeToItemList()
		{
			// The emptiness check runs before the work is dispatched and outside the lock.
			if (_bridgeToItems.Count > 0)
				return;

			WorkWithList(() =>
				{
					_bridgeToItems.Add(NoneBridgeToItem);
					// listCount marks where the next group's separator and header go. Example:
					// None sits at 0, so listCount is 1. If two bridge palettes are then added,
					// the count is 3, which is above 1. Separator and header are inserted at 1,
					// giving None, ---, header, P1, P2, and the marker moves to 5.
					var listCount = _bridgeToItems.Count;
					var systemPalettes = _paletteStateTracker.SystemPalettes.ToList();

					// add stock default bridge palettes
					AddDefaultBridgeItems(systemPalettes, ref listCount);

					// add system palette set and system palettes
					AddSystemPaletteAndSetItems(systemPalettes, ref listCount);									// system palettes *and* sets

				    if (_appLevelModel.IsBridgingToProfilesAllowed)
				    {
				        AddProfileBridgeToItems(listCount);													
				    }
				});

			InjectionContainerHolder.GetInstance<IDelegateHelper>().BeginInvoke(BridgeToItemListPopulated);
		}

		/// <summary>
		/// Each name a system palette lists is loaded; names for which the loader returns null are
		/// skipped silently.
		/// </summary>
		private void AddDefaultBridgeItems(List<Palette> systemPalettes, ref int lastItemListCount)
		{
			systemPalettes.ForEach(
				systemPalette =>
					{
						if (systemPalette.HasBridgePaletteNames)
						{
							if (IsLogInfoEnabled)
							{
								Log.InfoFormat("Found the following bridge palettes defined for system palette [{0}]: {1}", systemPalette.Name, systemPalette.BridgePaletteNames.ToCsvList());
							}

							foreach (var bridgePaletteName in systemPalette.BridgePaletteNames)
							{
								var zenviraishPalette = _bridgeFileLoader.GetBridgePalette(bridgePaletteName);
								if (zenviraishPalette != null)
								{
									_bridgePalettes.Add(zenviraishPalette);
									_bridgeToItems.Add(zenviraishPalette);
								}
							}
						}
					});

			// The Bridges header appears only if at least one bridge palette was loaded.
			AddSeparatorAndHeaderIfNecessary(ref lastItemListCount, Properties.Resources.Bridging_Bridges);
		}

		private void AddSystemPaletteAndSetItems(List<Palette> systemPalettes, ref int lastItemListCount)
		{
			var systemPalettesNetFolder = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.SystemPalettes);
			var systemPaletteSets = _paletteSetBuilder.CreatePaletteSets(systemPalettesNetFolder, systemPalettes);
			_bridgeToItems.AddRange(systemPaletteSets);

			// With a single set, no header is added and the marker stays put. The system palettes
			// header added below is then inserted in front of that lone set, which ends up grouped
			// under it.
			if (systemPaletteSets.Count > 1)
				AddSeparatorAndHeaderIfNecessary(ref lastItemListCount, _appLevelModel.SystemPaletteSetsHeader);

			systemPalettes.ForEach(systemPalette => _bridgeToItems.Add(systemPalette));

			AddSeparatorAndHeaderIfNecessary(ref lastItemListCount, _appLevelModel.SystemPalettesHeader);
			// Recorded after the header insert, so this index points just past the last system
			// palette.
			_systemPaletteInsertIndex = _bridgeToItems.Count;
		}

	    /// <summary>
	    /// Example of the marker: it starts at L. The first profile brings the count to L+1, and
	    /// its new color space inserts separator and header at L, so the marker moves to L+3. A
	    /// second profile in the same space raises the marker to L+4. A profile in a new space is
	    /// added at L+4, and its header pair is inserted at L+4, right in front of it.
	    /// </summary>
	    private void AddProfileBridgeToItems(int lastItemListCount)
	    {
	        string lastColorSpaceName = null;
	        var bridgeProfileHandles = _bridgeUtility.GetSortedProfileList();
	        foreach (var bridgeProfileHandle in bridgeProfileHandles)
	        {
	            _bridgeToItems.Add(bridgeProfileHandle);
	            if (lastColorSpaceName == bridgeProfileHandle.ColorSpaceName)
	            {
	                ++lastItemListCount;
	            }
	            else
	            {
	                lastColorSpaceName = bridgeProfileHandle.ColorSpaceName;
	                AddSeparatorAndHeaderIfNecessary(ref lastItemListCount, lastColorSpaceName);
	            }
	        }
	    }

	    /// <summary>
	    /// Inserts nothing when no entries were added since the marker; otherwise it moves the
	    /// marker to the new end.
	    /// </summary>
	    private void AddSeparatorAndHeaderIfNecessary(ref int lastItemListCount, string headerName)
		{
			if (_bridgeToItems.Count > lastItemListCount)
			{
				AddSeparatorAndHeader(lastItemListCount, headerName);
				lastItemListCount = _bridgeToItems.Count;
			}
		}

		/// <summary>
		/// Both go in at the same index, so the second insert pushes the header down and the
		/// separator ends up first.
		/// </summary>
		private void AddSeparatorAndHeader(int insertIndex, string headerName)
		{
			_bridgeToItems.Insert(insertIndex, new GenericNamedBridgeItem { Name = headerName, IsAvailable = false });
			_bridgeToItems.Insert(insertIndex, SeparatorBridgeToItem);
		}

		/// <summary>
		/// Skips palettes already in the all-palettes set. Otherwise it adds the palette to that
		/// set and to the visible list, advancing the index so repeated calls keep their order.
		/// </summary>
		public void AddSystemPalette(Palette systemPalette)
		{
			WorkWithList(() =>
				{
					if (AllPalettesSet.Contains(systemPalette))
						return;

					AllPalettesSet.AddPalette(systemPalette);
					_bridgeToItems.Insert(_systemPaletteInsertIndex++, systemPalette);
				});
		}

		public Palette AddBridgePaletteToList(string bridgePaletteName)
		{
			// This is done only in a very rare situation.  To repeat, enable delta E but under the custom palettes tab, turn
			// off the actual bridge palette listed and only leave the system palettes enabled.  Import and/or browse to a bridge
			// palette that is not enabled.  When color conditions are checked, the bridge palette will get added here.
			Palette result = null;
			var bridgePalette = _bridgeFileLoader.GetBridgePalette(bridgePaletteName);
			if (bridgePalette != null)
			{
				Action addBridgePaletteAction =
					() =>
					{
						// Index 0 is None. With existing bridge palettes, the group is separator,
						// header and palettes, so 1 + count + 2 lands right after the last one.
						// For example, with two existing palettes the index is 5. With none, the
						// separator and header are inserted at 1 and the palette goes to 3.
						var insertIndex = 1;
						bool mustAddSeparator = true;
						if (_bridgePalettes.Count > 0)
						{
							insertIndex += _bridgePalettes.Count + 2;
							mustAddSeparator = false;
						}
						if (mustAddSeparator)
						{
							AddSeparatorAndHeader(insertIndex, Properties.Resources.Bridging_Bridges);
							insertIndex += 2;
						}
						_bridgePalettes.Add(bridgePalette);
						_bridgeToItems.Insert(insertIndex, bridgePalette);
					};
				WorkWithList(addBridgePaletteAction);
				// Returns the loaded palette, or null when the loader could not find it, in which
				// case the list is left unchanged.
				result = bridgePalette;
			}
			return result;
		}
	}
}
