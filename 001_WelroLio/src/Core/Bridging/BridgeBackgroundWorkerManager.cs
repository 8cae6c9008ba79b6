/*
 * Singleton that runs bridging through the palette task manager base, which creates a worker per
 * palette and runs the configure action just before that worker starts. Because of the cancel
 * setting, a new request first cancels a running bridge for the same palette.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeBackgroundWorkerManager : PaletteTaskManagerBase<IBridgeBackgroundWorker>, IBridgeBackgroundWorkerManager
    {
        #region construction
        public BridgeBackgroundWorkerManager(IInjectionContainer injectionContainer, ILogger logger)
            : base(injectionContainer)
        {
            _logger = logger;

            ShouldCancelOnNewRequests = true;
        }
        #endregion
        #region member fields
        private readonly ILogger _logger;
        #endregion

        /// <summary>
        /// Returns false only for missing display gamut conditions. It returns true even when a
        /// request for the palette is already queued and this one is dropped. The log line is
        /// written when the worker is configured, not when the request is queued.
        /// </summary>
        public bool SetAndBeginBridging(IPalette palette, BridgeConditionsSet bridgeConditions, DisplayGamutConditionsSet displayGamutConditions)
        {
            if (displayGamutConditions == null)
            {
                _logger.ErrorFormat("Cannot bridge palette [{0}] with a null set of display gamut conditions", palette);
                return false;
            }
            StartTaskFor(palette, worker =>
                            {
                                worker.Configure(bridgeConditions, displayGamutConditions);
                                _logger.InfoFormat("Starting bridging task for palette [{0}] under conditions: [{1}]", palette, bridgeConditions);
                            });
            return true;
        }
    }
}
