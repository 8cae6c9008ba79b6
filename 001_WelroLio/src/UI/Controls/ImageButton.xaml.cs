/*
 * A Button that holds three image dependency properties for its normal, hover and pressed looks.
 * This class never reads them; they hold values that styles and bindings can use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
  public partial class ImageButton : Button
  {
    /// <summary>
    /// Registered without metadata, so the default is null and changing the value runs no callback.
    /// </summary>
    public static readonly DependencyProperty SourceProperty =
    DependencyProperty.Register("Source", typeof(ImageSource),
    typeof(ImageButton));
    public ImageSource Source
    {
      get { return (ImageSource)GetValue(SourceProperty); }
      set { SetValue(SourceProperty, value);}
    }

    public static readonly DependencyProperty HoverSourceProperty =
    DependencyProperty.Register("HoverSource", typeof(ImageSource),
    typeof(ImageButton));
    public ImageSource HoverSource
    {
      get { return (ImageSource)GetValue(HoverSourceProperty); }
      set { SetValue(HoverSourceProperty, value); }
    }

    public static readonly DependencyProperty PressedSourceProperty =
    DependencyProperty.Register("PressedSource", typeof(ImageSource),
    typeof(ImageButton));
    public ImageSource PressedSource
    {
      get { return (ImageSource)GetValue(PressedSourceProperty); }
      set { SetValue(PressedSourceProperty, value); }
    }

    public ImageButton()
    {
      // Loads the XAML markup; none of the three images is set here.
      InitializeComponent();
    }

  }
}
