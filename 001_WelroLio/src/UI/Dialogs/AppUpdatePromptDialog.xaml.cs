/*
 * Dialog view registered through its attribute as the implementation of IAppUpdatePromptView; its
 * constructor only loads the markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
   [ImplementsInjectionInterface(typeof (IAppUpdatePromptView))]
   public partial class AppUpdatePromptDialog : BaseHiddenOnCloseDialog, IAppUpdatePromptView
   {
       public AppUpdatePromptDialog()
       {
           InitializeComponent();
       }
   }
}
