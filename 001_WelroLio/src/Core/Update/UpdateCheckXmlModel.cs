/*
 * Update mode that delegates the check and its results to the Xml view model. It notifies by
 * showing the app update prompt window through the hidable window shower.
 */
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.Core.Update
{
    [InjectedSingleton]
    public class UpdateCheckXmlModel : IUpdateCheckXmlModel, IUpdateCheckModel
    {
        private readonly IUpdateCheckXmlViewModel _updateCheckXmlViewModel;
        private readonly IHidableWindowShower _hidableWindowShower;

        public UpdateCheckXmlModel(IUpdateCheckXmlViewModel updateCheckXmlViewModel, IHidableWindowShower hidableWindowShower)
        {
            _updateCheckXmlViewModel = updateCheckXmlViewModel;
            _hidableWindowShower = hidableWindowShower;
        }

        /// <summary>
        /// Each read triggers a new check before returning the view model's result.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                _updateCheckXmlViewModel.CheckForUpdate();
                return _updateCheckXmlViewModel.IsUpdateAvailable;
            }
        }

        public bool WasErrorFound
        {
            get { return _updateCheckXmlViewModel.WasErrorFound; }
        }

        /// <summary>
        /// Always shows the prompt after checking, whether or not an update was found.
        /// </summary>
        public void CheckAndNotifyOfUpdate()
        {
            _updateCheckXmlViewModel.CheckForUpdate();
            NotifyOfUpdate();
        }

        public void NotifyOfUpdate()
        {
            _hidableWindowShower.ShowAppUpdatePromptView();
        }
    }
}
