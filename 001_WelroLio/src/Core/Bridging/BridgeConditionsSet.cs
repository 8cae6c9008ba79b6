/*
 * Bridge conditions pair the base tolerance and lighting spec with the item that colours are
 * bridged to. They add text output and value equality, so two sets built from equal parts compare
 * and hash alike. BridgeGamutConditionsSet keeps only the base pair, for gamut checks.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    [Serializable]
    [IsImmutable]
    public class BridgeConditionsSet : BaseConditionsSet
    {
        public BridgeConditionsSet(INamedBridgeItem bridgeToItem, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec) : base(deltaETolerance, lightingSpec)
        {
            BridgeToItem = bridgeToItem;
        }

        public INamedBridgeItem BridgeToItem { get; private set; }

        #region Overrides of Object

        public override string ToString()
        {
            // Prints "None" in place of a missing bridge item.
            return string.Format("{0}, BridgeToItem: {1}", base.ToString(), BridgeToItem == null ? "None" : BridgeToItem.ToString());
        }

        public bool Equals(BridgeConditionsSet other)
        {
            if (ReferenceEquals(null, other) && BridgeToItem == null)
                return true;
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.DeltaETolerance, DeltaETolerance) && Equals(other.LightingSpec, LightingSpec) && Equals(other.BridgeToItem, BridgeToItem);
        }

        /// <summary>
        /// Hashes the same three values that Equals compares: the tolerance hash times 397, XORed
        /// with the lighting and bridge item hashes, with each null counting as 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (DeltaETolerance != null ? DeltaETolerance.GetHashCode() : 0) * 397 ^ (LightingSpec != null ? LightingSpec.GetHashCode() : 0) ^ (BridgeToItem != null ? BridgeToItem.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check, so an instance of any subclass never equals a
            // BridgeConditionsSet here.
            if (obj.GetType() != typeof (BridgeConditionsSet)) return false;
            return Equals((BridgeConditionsSet) obj);
        }
        #endregion
    }

    [IsImmutable]
    public class BridgeGamutConditionsSet : BaseConditionsSet
    {
        public BridgeGamutConditionsSet(IDeltaETolerance deltaETolerance, IColorSpec lightingSpec) : base(deltaETolerance, lightingSpec)
        {
        }
    }
}
