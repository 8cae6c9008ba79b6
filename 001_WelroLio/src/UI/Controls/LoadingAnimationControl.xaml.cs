/*
 * Code-behind for a loading animation whose caption is the WaitText dependency property, which
 * defaults to "Loading..." when unset and can be bound or styled from XAML.
 */
using System.Windows;

namespace WelroLio.UI.Controls
{
    public partial class LoadingAnimationControl
    {
        public static readonly DependencyProperty WaitTextProperty =
            DependencyProperty.Register("WaitText", typeof(string), typeof(LoadingAnimationControl), new PropertyMetadata("Loading..."));

        public LoadingAnimationControl()
        {
            InitializeComponent();
        }

        #region Public Properties

        public string WaitText
        {
            get { return (string)GetValue(WaitTextProperty); }
            set { SetValue(WaitTextProperty, value); }
        }

        #endregion
    }
}
