using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.UI.Dialogs
{
    public partial class AboutBoxDialog
    {
        const int InitialYear = 2007;
        readonly IProcessUtility _processUtility;

        public AboutBoxDialog()
        {
            InitializeComponent();
        }

        public AboutBoxDialog(IProcessUtility processUtility)
            : this()
        {
            _processUtility = processUtility;

            // The app-level model comes from an ObjectDataProvider resource in the dialog's XAML
            // rather than from the constructor.
            var sourceProvider = FindResource("appLevelModel") as ObjectDataProvider;
            var model = sourceProvider.Data as IAppLevelModel;

            Title = string.Format(Properties.Resources.AboutDialog_Title, model.Title);

            var version = model.VersionNumber;
            versionText.Text = string.Format(versionText.Text, version);

            string copyright;
            var currentYear = DateTime.Now.Year;
            if (currentYear > InitialYear)
            {
                copyright = string.Format("{0:g}-{1:g}", InitialYear, currentYear);
            }
            else
            {
                copyright = string.Format("{0:g}", InitialYear);
            }

            copyrightText.Text = string.Format(copyrightText.Text, copyright);
        }

        private void homepageHyperlink_Click(object sender, RoutedEventArgs e)
        {
            _processUtility.LaunchUrl("http://www.colorvendor.example");
        }
    }
}
