/*
 * Base window whose Model property reads and writes DataContext, returning null when DataContext
 * is not an IViewReferencingModel.
 */
using System.Windows;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public class ModelReferencingWindowBase : Window, IModelReferencingWindow
    {
        public IViewReferencingModel Model
        {
            get
            {
                return DataContext as IViewReferencingModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
