using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Event data for ViewCommandParameterNames.DropPaths event
    /// </summary>
    public class DropPathsEventData
    {
        /// <summary>
        /// Dragged items given by their path
        /// </summary>
        public string[] Paths { get; set; }

        /// <summary>
        /// Target container of the paths
        /// </summary>
        public ContainerItem TargetContainer { get; set; }
    }
}
