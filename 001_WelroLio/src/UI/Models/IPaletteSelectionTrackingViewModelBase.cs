namespace WelroLio.UI.Models
{
    /// <summary>
    /// A model context based view model that follows the palette selection of its context.
    /// </summary>
    public interface IPaletteSelectionTrackingViewModelBase : IModelContextBasedViewModel
    {
    }
}
