#region Using statements

using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.Properties;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

#endregion

namespace WelroLio.UI.Views
{
    #region Class

    /// <summary>
    /// Receives data to populate the About Box view and holds commands the open websites associated with the app.
    /// </summary>
    public class AboutBoxViewModel : ViewReferencingModel<IAboutBoxView>, IAboutBoxViewModel
    {
        #region Constants and statics

        private const int InitialYear = 2010;

        #endregion

        #region Fields

        private readonly IAppLevelModel _appLevelModel;
        private readonly ILogger _logger;
        private readonly IFileUtility _fileUtility;
        private readonly IDateTimeUtility _dateTimeUtility;
        private readonly ICommandHandler _commandHandler;
        private readonly IUrlLauncher _urlLauncher;

        /// <summary>
        /// Null until the matching property is first read, then holds the one command built for it.
        /// </summary>
        private ICommand _launchPcmUrl;
        private ICommand _launchZenviraLiveUrl;
        private ICommand _launchZenviraUrl;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutBoxViewModel" /> class.
        /// </summary>
        public AboutBoxViewModel(IAboutBoxView view,
                                 IAppLevelModel appLevelModel,
                                 ILocalizedDocFinder localizedDocFinder,
                                 ILogger logger,
                                 IFileUtility fileUtility,
                                 IDateTimeUtility dateTimeUtility,
                                 IViewModelBehaviorHelper viewModelBehaviorHelper,
                                 ICommandHandler commandHandler,
                                 IUrlLauncher urlLauncher)
            : base(view)
        {
            _appLevelModel = appLevelModel;
            _logger = logger;
            _fileUtility = fileUtility;
            _dateTimeUtility = dateTimeUtility;
            _commandHandler = commandHandler;
            _urlLauncher = urlLauncher;

            // Runs last so that the services it reaches through fields, such as the logger and
            // file utility, are already assigned.
            SetViewProperties(localizedDocFinder, viewModelBehaviorHelper);
        }

        #endregion

        #region Public static methods

        #endregion

        #region Private and internal methods

        private void SetViewProperties(ILocalizedDocFinder localizedDocFinder,
                                       IViewModelBehaviorHelper viewModelBehaviorHelper)

        {
            // Inserts the app title into the resource title format.
            View.Title = string.Format(Resources.AboutBoxViewModel_DialogTitle, _appLevelModel.Title);

            SetEulaText(localizedDocFinder);
            viewModelBehaviorHelper.CloseOnModalDialogShown(this, null);
        }

        private void SetEulaText(ILocalizedDocFinder localizedDocFinder)
        {
            string localizedEulaDocFullPath =
                localizedDocFinder.GetLocalizedDocFileFullPath(_appLevelModel.EulaDocumentRelativePathFormat);

            // A missing localized document is logged, and the view's EULA text is left unset
            // instead of throwing.
            if (localizedEulaDocFullPath == null)
            {
                _logger.Error("Installation error: cannot find EULA document to show.");
                return;
            }

            // The stream is disposed as soon as SetEulaText returns, so the view has to read the
            // RTF content during that call.
            using (var eulaFileStream = _fileUtility.OpenReadStream(localizedEulaDocFullPath, false, 0))
            {
                View.SetEulaText(eulaFileStream, DataFormats.Rtf);
            }
        }

        #endregion

        #region Events and event-related members

        #endregion

        #region Implementation of IAboutBoxViewModel

        /// <summary>
        /// Gets the icon of this application.
        /// </summary>
        /// <value>The icon of this application.</value>
        public ImageSource AppLogo
        {
            // Passed straight through from the app-level model; no copy is kept here.
            get { return _appLevelModel.AppLogo; }
        }

        /// <summary>
        /// Gets the title of this application.
        /// </summary>
        public string AppTitle
        {
            get { return _appLevelModel.Title; }
        }

        /// <summary>
        /// Gets the version text to display.
        /// </summary>
        public string VersionText
        {
            // Formats the model's version number into the resource version line each time it is
            // read; nothing is cached.
            get { return string.Format(Resources.AboutBoxViewModel_VersionLine, _appLevelModel.VersionNumber); }
        }

        /// <summary>
        /// Gets the copyright text to display.
        /// </summary>
        public string CopyrightText
        {
            get
            {
                string yearSpan;
                int currentYear = _dateTimeUtility.Now.Year;

                // With a later current year Y the span reads "2010-Y"; in 2010 or any earlier year
                // it is just "2010". The g format writes the plain integer without group
                // separators.
                if (currentYear > InitialYear)
                {
                    yearSpan = string.Format("{0:g}-{1:g}", InitialYear, currentYear);
                }
                else
                {
                    yearSpan = string.Format("{0:g}", InitialYear);
                }

                string copyrightLine = string.Format(Resources.AboutBoxViewModel_CopyrightTextFormat, yearSpan);

                return copyrightLine;
            }
        }

        /// <summary>
        /// Opens the PCM website.
        /// </summary>
        public ICommand LaunchPcmUrl
        {
            get
            {
                // Builds the command once through the command handler and returns the same
                // instance on later reads; the parameter p is ignored.
                return _launchPcmUrl ?? (_launchPcmUrl = _commandHandler.CreateCommand(p =>
                {
                    // The URL is read when the command runs, so a change to the model's value
                    // after the command is created is picked up.
                    _urlLauncher.LaunchUrl(_appLevelModel.PcmUrl);
                }));
            }
        }

        /// <summary>
        /// Opens the ZenviraLive urlLauncher.
        /// </summary>
        public ICommand LaunchZenviraLiveUrl
        {
            get
            {
                // Same lazy, cached pattern as LaunchPcmUrl, for the ZenviraLive address.
                return _launchZenviraLiveUrl ?? (_launchZenviraLiveUrl = _commandHandler.CreateCommand(p =>
                {
                    _urlLauncher.LaunchUrl(_appLevelModel.ZenviraLiveUrl);
                }));
            }
        }

        /// <summary>
        /// Opens the Corporate Zenvira urlLauncher.
        /// </summary>
        public ICommand LaunchZenviraUrl
        {
            get
            {
                return _launchZenviraUrl ?? (_launchZenviraUrl = _commandHandler.CreateCommand(p =>
                {
                    _urlLauncher.LaunchUrl(_appLevelModel.CompanyUrl);
                }));
            }
        }

        #endregion

        #region Interface implementations

        #endregion
    }

    #endregion
}
