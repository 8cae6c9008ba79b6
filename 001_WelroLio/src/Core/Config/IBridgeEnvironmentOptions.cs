/*
 * Holds one flag for whether only bridged color info is shown. The attribute names IOptionsModel.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Config
{
    [InjectByDefaultUsing(typeof(IOptionsModel))]
    public interface IBridgeEnvironmentOptions
    {
        bool IsOnlyBridgedColorInfoShown { get; set; }
    }
}
