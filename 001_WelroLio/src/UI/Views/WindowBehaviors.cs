/*
 * Defines an attached bool property that, when set to true on a Window, makes the Escape key close
 * that window through a KeyDown handler.
 */
namespace WelroLio.UI.Views
{
    #region Using statements

    using System.Windows;
    using System.Windows.Input;

    #endregion

    #region Abstract Class

    /// <summary>
    /// Groups the custom behaviors and static dependency properties on WPF windows.
    /// </summary>
    public abstract class WindowBehaviors
    {
        #region Constants and statics

        /// <summary>
        /// Registered under the name EscClosesDialog with a default of false; WPF runs the change
        /// callback whenever a newly set value differs from the current one.
        /// </summary>
        public static readonly DependencyProperty EscClosesDialogProperty =
            DependencyProperty.RegisterAttached("EscClosesDialog",
                                                typeof(bool),
                                                typeof(WindowBehaviors),
                                                new UIPropertyMetadata(false, OnEscClosesDialogChanged));

        #endregion

        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Public static methods

        /// <summary>
        /// XAML finds this getter and the setter below through the Get/Set naming convention for
        /// attached properties.
        /// </summary>
        public static bool GetEscClosesDialog(DependencyObject obj)
        {
            return (bool)obj.GetValue(EscClosesDialogProperty);
        }

        public static void SetEscClosesDialog(DependencyObject obj, bool value)
        {
            obj.SetValue(EscClosesDialogProperty, value);
        }

        #endregion

        #region Private and internal methods

        private static void OnEscClosesDialogChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true does anything, and a DependencyObject that is not a Window is
            // silently ignored.
            if ((bool)e.NewValue)
            {
                var window = o as Window;

                if (window != null)
                {
                    window.KeyDown += (sender, keyArgs) =>
                    {
                        // Casts the sender rather than capturing the window; only Escape closes
                        // it, and other keys pass through.
                        var source = (Window)sender;
                        if (keyArgs.Key == Key.Escape)
                        {
                            source.Close();
                        }
                    };
                }
            }
        }

        #endregion

        #region Events and event-related members

        #endregion

        #region Interface implementations

        #endregion
    }

    #endregion
}
