using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// Class ColorItem.
    /// </summary>
	public class ColorItem : SelectableItem<IColor>, IColorItem
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorItem"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="delegateHelper">The delegate helper.</param>
        public ColorItem(IColor color, WelroLio.Core.Utility.IDelegateHelper delegateHelper)
            : base(color, delegateHelper)
	    {
	    }


        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        public IColor Color
        {
            // The colour is the wrapped data item. The private setter also raises a change notice
            // for Color.
            get { return DataItem; }
            private set
            {
                DataItem = value;
                NotifyPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Notifies the color changed.
        /// </summary>
        public void NotifyColorChanged()
        {
            // Setting to null and back raises two Color notices, so bindings refresh even though
            // the same object is kept.
            var currentColor = Color;
            Color = null;
            Color = currentColor;
        }

        /// <summary>
        /// Gets or sets the type of the color item.
        /// </summary>
        /// <value>The type of the color item.</value>
        public ColorItemTypes ColorItemType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is placeholder.
        /// </summary>
        /// <value><c>true</c> if this instance is placeholder; otherwise, <c>false</c>.</value>
        public bool IsPlaceholder{get { return ColorItemType == ColorItemTypes.DropPlaceholder || ColorItemType == ColorItemTypes.WaitPlaceholder; }}

        /// <summary>
        /// Gets or sets the placeholder token.
        /// </summary>
        /// <value>The placeholder token.</value>
        public string PlaceholderToken { get; set; }
    }
}
