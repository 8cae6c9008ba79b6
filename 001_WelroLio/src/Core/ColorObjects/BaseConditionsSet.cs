/*
 * Base for condition sets: it holds the delta E tolerance and lighting spec fixed at construction
 * and prints both, leaving equality to subclasses such as BridgeConditionsSet.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public abstract class BaseConditionsSet
    {
        protected BaseConditionsSet(IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
        {
            DeltaETolerance = deltaETolerance;
            LightingSpec = lightingSpec;
        }

        public IDeltaETolerance DeltaETolerance { get; private set; }
        public IColorSpec LightingSpec { get; private set; }

        #region Overrides of Object

        public override string ToString()
        {
            return string.Format("DeltaETolerance: {0}, LightingSpec: {1}", DeltaETolerance, LightingSpec);
        }
        #endregion
    }
}
