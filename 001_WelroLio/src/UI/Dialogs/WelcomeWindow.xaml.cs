/*
 * Builds and shows a modal welcome window whose DataContext is the options model. It reads the
 * application-level model from the window resources to set the welcome label and to build a list
 * of help links for the help-link set type. Each link runs the help URL command with its own page
 * name. The only way to open the window is ShowWelcomeWindow, because the constructor is private.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelroLio.Core.Config;
using WelroLio.UI.Command;
using Run = System.Windows.Documents.Run;
using TextElement = System.Windows.Documents.TextElement;
using ListItem = System.Windows.Documents.ListItem;
using Paragraph = System.Windows.Documents.Paragraph;

namespace WelroLio.UI.Dialogs
{
    public partial class WelcomeWindow : SkinnedToolWindow
    {
        public static void ShowWelcomeWindow(Window ownerWindow, IOptionsModel optionsModel)
        {

            WelcomeWindow ww = new WelcomeWindow()
                {
                    IOptionsModel = optionsModel,
                    DataContext = optionsModel,
                    Owner = ownerWindow
                };
            // A UICommandHandler is requested for this window before it is shown, and the result
            // is not kept.
            InjectionContainerHolder.GetInstanceWith<UICommandHandler, Window>(ww);
            ww.ShowDialog();
        }


        private WelcomeWindow()
        {
            InitializeComponent();

            // The application-level model comes from the "appLevelModel" ObjectDataProvider
            // resource. Both casts use "as", so a missing resource or a different data type leads
            // to a null dereference on the next lines.
            ObjectDataProvider odp = FindResource("appLevelModel") as ObjectDataProvider;
            IAppLevelModel appLevelModel = odp.Data as IAppLevelModel;

            // The application title is inserted into the localized welcome text through
            // string.Format.
            _welcomeLabel.Content = string.Format(Properties.Resources.WelcomeWindow_WelcomeToLabel, appLevelModel.Title);

            CreateDynamicHelpLinks(appLevelModel);
        }

        private void CreateDynamicHelpLinks(IAppLevelModel appLevelModel)
        {
            // Create adds three links and Design adds four, the fourth being the BM_index page.
            // Both share the GS_index, CP_32bfirstpalette and CP_d16synchronize pages. Any other
            // set type fails a debug assertion and then throws.
            switch (appLevelModel.HelpLinkSetType)
            {
                case HelpLinkSetTypes.Create:
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Getting_CREATE, BuildHyperlinkHandler("GS_index"));
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Creating, BuildHyperlinkHandler("CP_32bfirstpalette"));
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Using, BuildHyperlinkHandler("CP_d16synchronize"));
                    break;
                case HelpLinkSetTypes.Design:
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Getting_DESIGN, BuildHyperlinkHandler("GS_index"));
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Creating, BuildHyperlinkHandler("CP_32bfirstpalette"));
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Using, BuildHyperlinkHandler("CP_d16synchronize"));
                    AddHelpLinkListItem(Properties.Resources.WelcomeWindow_HELP_LINK_Making, BuildHyperlinkHandler("BM_index"));
                    break;
                default:
                    Debug.Fail("Unhandled HelpLinkSetType");
                    throw new ApplicationException("Unhandled app level.");
            }
        }

        private void AddHelpLinkListItem(string text, RoutedEventHandler hyperlinkHandler)
        {
            System.Windows.Documents.Hyperlink hyperLink = new System.Windows.Documents.Hyperlink(new Run(text));
            // A resource reference is used instead of a fixed brush, so the link text follows the
            // system window-text colour when that colour changes.
            hyperLink.SetResourceReference(TextElement.ForegroundProperty, SystemColors.WindowTextBrushKey);
            hyperLink.Click += hyperlinkHandler;
            // The text decorations are cleared so the link does not show the usual hyperlink
            // underline.
            hyperLink.SetValue(TextBlock.TextDecorationsProperty, null);

            // Each link is wrapped in a paragraph inside a list item and appended, so the links
            // appear in the order they were added.
            _helpLinkList.ListItems.Add(new ListItem(new Paragraph(hyperLink)));
        }

        private RoutedEventHandler BuildHyperlinkHandler(string page)
        {
            // The lambda captures page, so each link executes the help command with its own page
            // name and this window as the command target.
            return new RoutedEventHandler((sender, e) =>
            {
                UICommands.LaunchHelpWelcomeUrlCommand.Execute(page, this);
            });
        }

        private IOptionsModel IOptionsModel { get; set; }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void showOnStartupCheck_Click(object sender, RoutedEventArgs e)
        {
            // The options model is saved on every click of the check box, so the startup choice is
            // stored right away, not when the window closes.
            IOptionsModel.Save();
        }
    }
}
