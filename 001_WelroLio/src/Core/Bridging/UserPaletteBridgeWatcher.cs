/*
 * Subscribes from its constructor to palette bridge status changes and reacts only to user-created
 * user palettes. A palette whose bridge info is complete gets a save request published when the
 * event asks for one. A palette that is still incomplete gets its PDF cover regenerated.
 */
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class UserPaletteBridgeWatcher : IUserPaletteBridgeWatcher
    {
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IPaletteCoverGenerator _paletteCoverGenerator;
        
        public UserPaletteBridgeWatcher(IEventAggregatorWrapper eventAggregator, 
            IPaletteCoverGenerator paletteCoverGenerator)
        {
            _eventAggregator = eventAggregator;
            _paletteCoverGenerator = paletteCoverGenerator;
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<PaletteBridgeStatusChangedEventPayload>(OnPaletteBridgeStatusChanged);
        }

        private void OnPaletteBridgeStatusChanged(PaletteBridgeStatusChangedEventPayload e)
        {
            var palette = e.Palette;
            if (!palette.IsUserCreatedUserPalette)
                return;

            // A complete palette whose event has ShouldTriggerSaveWhenComplete set to false gets
            // neither a save nor a new cover.
            if (palette.IsBridgeInfoComplete)
            {
                if (e.ShouldTriggerSaveWhenComplete)
                    _eventAggregator.Publish(new PaletteSaveRequestedEventPayload(palette));
            }
            else
            {
                _paletteCoverGenerator.GenerateAndSetPdfCover(palette, null);
            }
        }
    }
}
