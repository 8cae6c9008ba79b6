/*
 * Front for update checking that forwards every query and action to one of three mode-specific
 * models. The model is picked by the update check mode, read once from the app-level model at
 * construction. All three models are injected whatever the mode, but only the selected one is
 * called. Any mode value outside WebService, Xml and LaunchUrl makes every member throw
 * ArgumentOutOfRangeException.
 */
using System;
using WelroLio.Core.Config;

namespace WelroLio.Core.Update
{
    [InjectedSingleton]
    public class UpdateCheckModel : IUpdateCheckModel
    {
        private readonly IUpdateCheckWebServiceModel _updateCheckWebServiceModel;
        private readonly IUpdateCheckLaunchUrlModel _updateCheckLaunchUrlModel;
        private readonly IUpdateCheckXmlModel _updateCheckXmlModel;
        /// <summary>
        /// Captured once, so a later change on the app-level model does not switch modes for this
        /// singleton.
        /// </summary>
        private readonly UpdateCheckModes _updateCheckMode;

        public UpdateCheckModel(IAppLevelModel appLevelModel, IUpdateCheckWebServiceModel updateCheckWebServiceModel, IUpdateCheckLaunchUrlModel updateCheckLaunchUrlModel, IUpdateCheckXmlModel updateCheckXmlModel)
        {
            _updateCheckWebServiceModel = updateCheckWebServiceModel;
            _updateCheckLaunchUrlModel = updateCheckLaunchUrlModel;
            _updateCheckXmlModel = updateCheckXmlModel;
            _updateCheckMode = appLevelModel.UpdateCheckMode;
        }

        public UpdateCheckModes UpdateCheckMode
        {
            get { return _updateCheckMode; }
        }

        /// <summary>
        /// Reading this runs a check in WebService and Xml modes, because those models' getters
        /// call the portal service or trigger the view model's check. In LaunchUrl mode it simply
        /// returns false.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                switch (UpdateCheckMode)
                {
                    case UpdateCheckModes.WebService:
                        return _updateCheckWebServiceModel.IsUpdateAvailable;
                    case UpdateCheckModes.Xml:
                        return _updateCheckXmlModel.IsUpdateAvailable;
                    case UpdateCheckModes.LaunchUrl:
                        return _updateCheckLaunchUrlModel.IsUpdateAvailable;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Reflects the most recent check by the selected model; in WebService mode the flag is
        /// reset only when IsUpdateAvailable is read.
        /// </summary>
        public bool WasErrorFound
        {
            get
            {
                switch (UpdateCheckMode)
                {
                    case UpdateCheckModes.WebService:
                        return _updateCheckWebServiceModel.WasErrorFound;
                    case UpdateCheckModes.Xml:
                        return _updateCheckXmlModel.WasErrorFound;
                    case UpdateCheckModes.LaunchUrl:
                        return _updateCheckLaunchUrlModel.WasErrorFound;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Checks and notifies in one step; in LaunchUrl mode this opens the feed URL without any
        /// check.
        /// </summary>
        public void CheckAndNotifyOfUpdate()
        {
            switch (UpdateCheckMode)
            {
                case UpdateCheckModes.WebService:
                    _updateCheckWebServiceModel.CheckAndNotifyOfUpdate();
                    break;
                case UpdateCheckModes.Xml:
                    _updateCheckXmlModel.CheckAndNotifyOfUpdate();
                    break;
                case UpdateCheckModes.LaunchUrl:
                    _updateCheckLaunchUrlModel.CheckAndNotifyOfUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Notifies without checking first; each model decides whether a prompt window, a dialog or
        /// a URL launch follows.
        /// </summary>
        public void NotifyOfUpdate()
        {
            switch (UpdateCheckMode)
            {
                case UpdateCheckModes.WebService:
                    _updateCheckWebServiceModel.NotifyOfUpdate();
                    break;
                case UpdateCheckModes.Xml:
                    _updateCheckXmlModel.NotifyOfUpdate();
                    break;
                case UpdateCheckModes.LaunchUrl:
                    _updateCheckLaunchUrlModel.NotifyOfUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
