using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Selects style for list items taking into an account that there may be single item in the list.
    /// </summary>
    public class ListItemStyleSelector : StyleSelector
    {
        private readonly IControlHelper _controlHelper;

        public ListItemStyleSelector()
        {
            _controlHelper = InjectionContainerHolder.GetInstance<IControlHelper>();
        }

        public Style FirstItemStyle { get; set; }
        public Style MiddleItemStyle { get; set; }
        public Style LastItemStyle { get; set; }
        public Style SingleItemStyle { get; set; }

        /// <see cref="T:System.Windows.Controls.StyleSelector"/>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (_controlHelper == null)
                // sometimes this is initialized in the designer before the package is initialized
                return MiddleItemStyle;
            var parentList = _controlHelper.FindParentOfType<ListBox>(container);
            if (parentList == null)
                return null;
            // Items is used when present; ItemsSource is converted only when Items is null.
            var itemsCollection = parentList.Items ?? parentList.ItemsSource.ToNonGenericList();
            // An empty or one-item list takes the single style, so a lone item never gets first or
            // last styling.
            if (itemsCollection.Count < 2)
                return SingleItemStyle;
            // An item not found gives -1 and falls to the middle style. An item equal to the first
            // entry also matches index 0.
            var ix = itemsCollection.IndexOf(item);
            if (ix == 0)
                return FirstItemStyle;
            if (ix == itemsCollection.Count - 1)
                return LastItemStyle;
            return MiddleItemStyle;
        }
    }
}
