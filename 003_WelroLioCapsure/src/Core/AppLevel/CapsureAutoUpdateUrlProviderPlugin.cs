using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The update feed is the options' AutoUpdateUrl, so a setting points it elsewhere.
    /// </summary>
    public class CapsureAutoUpdateUrlProviderPlugin : ICapsureAutoUpdateUrlProviderPlugin
    {
        private readonly IOptionsModel _optionsModel;

        public CapsureAutoUpdateUrlProviderPlugin(IOptionsModel optionsModel)
        {
            _optionsModel = optionsModel;
        }

        public string AutoUpdateFeedUrl
        {
            get { return _optionsModel.AutoUpdateUrl; }
        }
    }
}
