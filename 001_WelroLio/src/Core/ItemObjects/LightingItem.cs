using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    /// <summary>
    /// Class LightingItem.
    /// </summary>
    public class LightingItem : SelectableItem<IColorSpec>, ILightingItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightingItem"/> class.
        /// </summary>
        /// <param name="lighting">The lighting.</param>
        /// <param name="delegateHelper">The delegate helper.</param>
        public LightingItem(IColorSpec lighting, WelroLio.Core.Utility.IDelegateHelper delegateHelper)
            : base(lighting, delegateHelper)
        {
            // A lighting choice cannot be cleared through the property, so one lighting stays
            // selected.
            CanBeUnselectedViaProperty = false;
        }


        /// <summary>
        /// Gets the lighting.
        /// </summary>
        /// <value>The lighting.</value>
        public IColorSpec Lighting
        {
            get { return DataItem; }
        }
    }
}
