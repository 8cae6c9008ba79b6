/*
 * Lets the user pick an existing palette as the context for a new user palette. By default it then
 * creates and announces that palette; once Configure has been called it only records the chosen
 * palette. PaletteItems is built lazily from the master standard group and every downloaded group.
 * The list starts with a disabled placeholder, followed by a header before each group's
 * Normal-status palettes. Selection changes re-evaluate CreateCommand, and Create copies the
 * chosen palette's id and name into ContextPaletteId and ContextPaletteName before closing the
 * view with a true dialog result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.Core.Models;
using WelroLio.UI.Core;
using WelroLio.UI.Models;
using WelroLio.Properties;
using Resources = WelroLio.Properties.Resources;

namespace WelroLio.UI.Views
{
	public class CreatePaletteViewModel : ModelContextBasedViewModel<ICreatePaletteView>, ICreatePaletteViewModel
	{
		private readonly ICommandHandler _commandHandler;
		private readonly IPaletteFactory _paletteFactory;
		private readonly IPaletteCoverGenerator _paletteCoverGenerator;
		private readonly IEventAggregatorWrapper _eventAggregator;
		private readonly IPaletteExpirationModel _paletteExpirationModel;
		private readonly IPaletteGroupModel _paletteGroupModel;

		private IList<PaletteInfoItem> _palettesItems;
		private PaletteInfoItem _selectedPaletteItem;
		private ICommand _createCommand;

		/// <summary>
		/// True by default; Configure clears it so Create skips building and publishing a palette
		/// and only records the context.
		/// </summary>
		private bool _shouldCreatePalette;

		public CreatePaletteViewModel(ICreatePaletteView view, IModelContextListModel modelContextListModel, ICommandHandler commandHandler, IPaletteFactory paletteFactory, IPaletteCoverGenerator paletteCoverGenerator, IPaletteExpirationModel paletteExpirationModel, IPaletteGroupModel paletteGroupModel, IEventAggregatorWrapper eventAggregator)
			: base(view, modelContextListModel)
		{
			_commandHandler = commandHandler;
			_paletteFactory = paletteFactory;
			_paletteCoverGenerator = paletteCoverGenerator;
			_eventAggregator = eventAggregator;
			_paletteExpirationModel = paletteExpirationModel;
			_paletteGroupModel = paletteGroupModel;

			PaletteName = Resources.DefaultPaletteName;

			_shouldCreatePalette = true;
		}

		public IList<PaletteInfoItem> PaletteItems
		{
			// Generation runs only while the field is null; GeneratePaletteItems assigns the
			// field, so later reads reuse the same list.
			get { return _palettesItems ?? GeneratePaletteItems(); }
		}

		private IList<PaletteInfoItem> GeneratePaletteItems()
		{
			var placeholder = new PaletteInfoItem(null)
			{
				Name = Resources.CreatePaletteViewModel_PlaceholderText,
				IsEnabled = false,
				IsPlaceholder = true
			};

			_palettesItems = new List<PaletteInfoItem> { placeholder };
			// Selecting the placeholder also raises CanExecuteChanged, and CanCreate rejects the
			// placeholder, so Create starts disabled.
			SelectedPaletteItem = placeholder;

			AddPalettes(_paletteGroupModel.MasterStandardGroup);

			foreach (PaletteGroup paletteGroup in _paletteGroupModel.DownloadedGroup.Groups)
			{
				AddPalettes(paletteGroup);
			}

			return _palettesItems;
		}

		private void AddPalettes(PaletteGroup paletteGroup)
		{
			IList<IPalette> sortedPalettes = paletteGroup.Palettes;
			if (sortedPalettes == null || sortedPalettes.Count == 0)
			{
				return;
			}

			// Only Normal-status palettes are listed: for a group of three palettes where one has
			// another status, a header plus two items are added.
			List<PaletteInfoItem> paletteInfoItems = sortedPalettes.Where(palette => palette.Status == PaletteStatus.Normal).Select(palette => new PaletteInfoItem(palette)).ToList();

			// A group with nothing listable gets no header either, so no empty headings appear.
			if (paletteInfoItems.Count() == 0)
			{
				return;
			}

			// Headers wrap a null palette, which CanCreate rejects, so a header can never be used
			// as the context.
			_palettesItems.Add(new PaletteInfoItem(null) { Name = paletteGroup.FullLocalizedName, IsHeader = true });
			_palettesItems.AddRange(paletteInfoItems);
		}

		public PaletteInfoItem SelectedPaletteItem
		{
			get { return _selectedPaletteItem; }
			set
			{
				_selectedPaletteItem = value;
				_commandHandler.RaiseCanExecuteChanged(CreateCommand);
				NotifyPropertyChanged("SelectedPaletteItem");
			}
		}

		public ICommand CreateCommand
		{
			get { return _createCommand ?? (_createCommand = _commandHandler.CreateCommand(Create, CanCreate)); }
		}

		public string PaletteName { get; set; }
		public string ContextPaletteId { get; set; }
		public string ContextPaletteName { get; set; }

		/// <summary>
		/// Call before the dialog runs to replace the default name and switch Create to
		/// selection-only mode.
		/// </summary>
		public void Configure(string defaultPaletteName)
		{
			PaletteName = defaultPaletteName;
			_shouldCreatePalette = false;
		}

		private bool CanCreate(object arg)
		{
			return !string.IsNullOrEmpty(PaletteName) && SelectedPaletteItem != null && SelectedPaletteItem.Palette != null && !SelectedPaletteItem.IsPlaceholder;
		}

		private void Create(object arg)
		{
			IPalette selectedPalette = SelectedPaletteItem.Palette;
			ContextPaletteId = selectedPalette.ObjectId;
			ContextPaletteName = selectedPalette.Name;

			if (_shouldCreatePalette)
			{
				IPalette userPalette = _paletteFactory.CreateUserPalette(PaletteName);
				_paletteCoverGenerator.GenerateAndSetPdfCover(userPalette, null);

				userPalette.ContextPaletteObjectId = selectedPalette.ObjectId;
				userPalette.ContextPaletteName = selectedPalette.Name;

				_paletteExpirationModel.CheckExpirationWithDerived(userPalette, selectedPalette.Expiration, false);

				// The payload carries the new palette and this view model's ModelContext; the save
				// itself is left to subscribers of the event.
				_eventAggregator.Publish(new PaletteSaveNewRequestedInContextEventPayload(userPalette, ModelContext, true));
			}

			// Reached in both modes, so a caller reading ContextPaletteId after a true dialog
			// result gets the selected palette either way.
			View.DialogResult = true;
			View.Close();
		}
	}
}
