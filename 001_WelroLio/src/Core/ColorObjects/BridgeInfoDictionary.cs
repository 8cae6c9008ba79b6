/*
 * A serializable dictionary of bridge information keyed by string, with one well-known key for the
 * default bridge colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelroLio.Core.Bridging;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class BridgeInfoDictionary : Dictionary<string, BridgeInfo>, IBridgeInfoDictionary
    {
        public const string DefaultBridgeInfoKey = "DefaultBridgeColor";

        public BridgeInfoDictionary()
        {
        }

        /// <summary>
        /// Dictionary implements ISerializable, so a derived class needs this constructor to be
        /// deserialized.
        /// </summary>
        protected BridgeInfoDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public object SyncRoot
        {
            // Exposes the dictionary's ICollection.SyncRoot so callers can lock on it.
            get { return ((ICollection)this).SyncRoot; }
        }

        public bool HasDefaultBridgeColor
        {
            get { return ContainsKey(DefaultBridgeInfoKey); }
        }

        /// <summary>
        /// This and IsDefaultBridgeOutOfGamut index the dictionary directly and throw
        /// KeyNotFoundException when the default key is absent, so check HasDefaultBridgeColor
        /// first.
        /// </summary>
        public IColor DefaultBridgeColor
        {
            get { return this[DefaultBridgeInfoKey].BridgeColor; }
        }

        public bool? IsDefaultBridgeOutOfGamut
        {
            get { return this[DefaultBridgeInfoKey].IsBridgeOutOfGamut; }
        }
    }
}
