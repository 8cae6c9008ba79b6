/*
 * A menu item whose DataContext is its model; when that model also controls UI state, the item's
 * IsEnabled is bound to the model's IsUIEnabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public partial class ModelReferencingMenuItemBase : MenuItem, IModelReferencingMenuItem
    {
        public ModelReferencingMenuItemBase()
        {
            InitializeComponent();
        }

        #region IModelReferencingView implementation

        public IViewReferencingModel Model
        {
            get { return DataContext as IViewReferencingModel; }
            set
            {
                DataContext = value;

                if (value is IUIStateControllingViewModel)
                {
                    // Source is read back through the Model getter, so it is the value just stored
                    // in DataContext. The getter gives null when DataContext is not an
                    // IViewReferencingModel.
                    Binding eb = new Binding("IsUIEnabled")
                    {
                        Source = Model
                    };

                    SetBinding(IsEnabledProperty, eb);
                }
            }
        }

        #endregion
    }
}
