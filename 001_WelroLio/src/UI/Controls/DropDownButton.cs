/*
 * A toggle button that opens a ContextMenu as a drop-down below itself, with its checked state
 * bound to whether that menu is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace WelroLio.UI.Controls
{
   public class DropDownButton : ToggleButton
   {
      public DropDownButton()
      {
         Binding binding = new Binding("DropDown.IsOpen");
         binding.Source = this;
         // Binding IsChecked to this button's own DropDown.IsOpen makes the button show as pressed
         // while the menu is open and released once it closes.
         SetBinding(IsCheckedProperty, binding);
      }

      public ContextMenu DropDown
      {
         get { return (ContextMenu)GetValue(DropDownProperty); }
         set { SetValue(DropDownProperty, value); }
      }

      public static readonly DependencyProperty DropDownProperty =
          DependencyProperty.Register("DropDown", typeof(ContextMenu),
          typeof(DropDownButton), new UIPropertyMetadata(null));

      /// <summary>
      /// The base OnClick is not called, so a click neither toggles IsChecked nor raises Click;
      /// with no DropDown set, a click does nothing.
      /// </summary>
      protected override void OnClick()
      {
         if (DropDown != null)
         {
            DropDown.PlacementTarget = this;
            DropDown.Placement = PlacementMode.Bottom;
            DropDown.IsOpen = true;
         }
      }
   }

}
