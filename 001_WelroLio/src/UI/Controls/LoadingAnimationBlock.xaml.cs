/*
 * A user control with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
  public partial class LoadingAnimationBlock : UserControl
  {
    public LoadingAnimationBlock()
    {
      InitializeComponent();
    }
  }
}
