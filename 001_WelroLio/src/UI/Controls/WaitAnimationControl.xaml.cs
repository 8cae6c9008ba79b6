/*
 * A user control that starts or stops the storyboard kept under "WaitStoryboard" in its resources
 * as IsAnimationActive turns on or off.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WelroLio.UI.Controls
{
  public partial class WaitAnimationControl : UserControl
  {
    public WaitAnimationControl()
    {
      InitializeComponent();
    }

    #region IsAnimationActive

    /// <summary>
    /// Defaults to false, so the animation stays idle until the property is set to true; the
    /// callback runs only when the value changes.
    /// </summary>
    public static readonly DependencyProperty IsAnimationActiveProperty =
        DependencyProperty.Register("IsAnimationActive", typeof(bool), typeof(WaitAnimationControl),
            new PropertyMetadata(false, OnIsAnimationActiveChanged));

    public bool IsAnimationActive
    {
      get { return (bool)GetValue(IsAnimationActiveProperty); }
      set { SetValue(IsAnimationActiveProperty, value);}
    }

    private static void OnIsAnimationActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (WaitAnimationControl) d;
      var storyboard = (Storyboard)control.Resources["WaitStoryboard"];

      // The property already holds the new value here, so it picks Begin or Stop; Begin starts the
      // storyboard again from its start.
      if (control.IsAnimationActive)
        storyboard.Begin();
      else
        storyboard.Stop();
    }

    #endregion IsAnimationActive
  }
}
