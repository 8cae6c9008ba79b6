/*
 * Dialog view that loads its markup and then passes itself to the view injector under the
 * ICheckboxPromptView interface.
 */
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
   [ImplementsInjectionInterface(typeof (ICheckboxPromptView))]
   public partial class CheckboxPromptDialog : BaseHiddenOnCloseDialog, ICheckboxPromptView
   {
       public CheckboxPromptDialog()
       {
           InitializeComponent();
           // Runs after InitializeComponent so the injector receives a fully built view.
           ViewInjector.InjectViewModelReference<ICheckboxPromptView>(this);
       }
   }
}
