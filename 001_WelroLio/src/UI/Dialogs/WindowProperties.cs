/*
 * Defines the EscClosesDialog attached property for windows. Setting it to true hooks KeyDown on
 * the window so that pressing Escape closes it. Setting it to false does not remove a handler that
 * was added earlier.
 */
using System.Windows;
using System.Windows.Input;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// Holds dependency properties for Windows.
    /// </summary>
    public abstract class WindowProperties
    {
        public static readonly DependencyProperty EscClosesDialogProperty =
            DependencyProperty.RegisterAttached("EscClosesDialog", typeof (bool), typeof (WindowProperties), new UIPropertyMetadata(false, OnEscClosesDialogChanged));

        public static bool GetEscClosesDialog(DependencyObject obj)
        {
            return (bool) obj.GetValue(EscClosesDialogProperty);
        }

        public static void SetEscClosesDialog(DependencyObject obj, bool value)
        {
            obj.SetValue(EscClosesDialogProperty, value);
        }

        private static void OnEscClosesDialogChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                // The property can only be set to true on a Window, because this cast throws for
                // any other element.
                Window window = (Window) o;

                // Each change to true adds another handler, and no code path here ever removes
                // one.
                window.KeyDown += (sender, keyArgs) =>
                    {
                        Window theWindow = (Window) sender;

                        if (keyArgs.Key == Key.Escape)
                        {
                            theWindow.Close();
                        }
                    };
            }
        }
    }
}
