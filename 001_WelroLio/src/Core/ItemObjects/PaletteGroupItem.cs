using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// Class PaletteGroupItem.
    /// </summary>
    public class PaletteGroupItem : ItemGroup<IPalette, IPaletteItem>, IPaletteGroupItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteGroupItem"/> class.
        /// </summary>
        /// <param name="paletteGroup">The palette group.</param>
        public PaletteGroupItem(PaletteGroup paletteGroup)
        {
            // The base Name is never set here, so Name stays null unless it is set later.
            PaletteGroup = paletteGroup;
        }

        /// <summary>
        /// Gets the palette group that this item belongs to.
        /// </summary>
        /// <value>The palette group that this item belongs to.</value>
        public PaletteGroup PaletteGroup { get; private set; }


        /// <summary>
        /// Gets the localized description
        /// </summary>
        /// <value>The localized description.</value>
        public string Description
        {
            get { return PaletteGroup.LocalizedDescription;} 
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled. Setting it is not supported.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public override  bool IsEnabled
        {
            // Enabled state always comes from the underlying PaletteGroup and cannot be changed
            // through this item.
            get { return PaletteGroup.IsEnabled; }
            // Writing this property always throws.
            set { throw new System.NotImplementedException(); }
        }
    }
}
