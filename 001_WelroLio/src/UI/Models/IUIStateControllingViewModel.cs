namespace WelroLio.UI.Models
{
    /// <summary>
    /// Provides a multipurpose interface for controlling a views UI state.
    /// </summary>
    /// <remarks>This applies to any setting relating to the current state of the UI, 
    /// e.g. disabling the UI.</remarks>
    public interface IUIStateControllingViewModel : IViewReferencingModel
    {
        /// <summary>
        /// Will make the UI invisible or visible.
        /// </summary>
        bool IsUIVisible { get; set; }

        /// <summary>
        /// Will get or set UI IsEnabled state.
        /// </summary>
        bool IsUIEnabled { get; set; }
    }
}
