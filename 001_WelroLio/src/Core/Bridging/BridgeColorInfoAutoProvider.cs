using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a bridge color info object auto provider, which looks-up or caches bridge color info objects according to a dictionary key.
    /// The provider looks up a color's bridge info object according to the color's bridge to item, relevant conditions or illuminant and tolerance.
    /// These items come from the color or from the user when the application bridges the color or tolerance, and the provider caches this info in a dictionary for future look-up.
    /// </summary>
    public class BridgeColorInfoAutoProvider : Dictionary<string, BridgeColorInfo>, IBridgeColorInfoAutoProvider, ICloneable
    {
        /// <summary>
        /// The key under which fixed bridge color info is stored.
        /// </summary>
        public const string FixedCurrentInfoKey = "FixedKey";

         #region Constructors

        /// <summary>
        /// Initializes a new BridgeColorInfoAutoProvider with the specified color and services objects.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="bridgeColorInfoKeyProvider"></param>
        /// <param name="bridgeUtility"></param>
        public BridgeColorInfoAutoProvider(Color color, IBridgeColorInfoKeyProvider bridgeColorInfoKeyProvider, IBridgeUtility bridgeUtility)
        {
            _color = color;
            _bridgeColorInfoKeyProvider = bridgeColorInfoKeyProvider;
            _bridgeUtility = bridgeUtility;
        }

        #endregion

        #region IBridgeColorInfoAutoProvider Members

        private readonly Color _color;
        private readonly IBridgeColorInfoKeyProvider _bridgeColorInfoKeyProvider;
        private readonly IBridgeUtility _bridgeUtility;
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Gets the color.
        /// </summary>
        public Color Color
        {
            get { return _color; }
        }

        private ISelectedIlluminantProvider _illuminantProvider;

        /// <summary>
        /// Gets or sets the illuminant provider.
        /// </summary>
        public ISelectedIlluminantProvider IlluminantProvider
        {
            get
            {
                // With no explicit provider, the illuminant comes from the colour's conditions, so
                // the key changes whenever those conditions change.
                return _illuminantProvider ?? _color.ColorConditions;
            }
            set
            {
                _illuminantProvider = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if current info is available.
        /// </summary>
        public bool IsCurrentAvailable
        {
            get
            {
                // A fixed entry overrides everything else, so it stays available even when the
                // colour has no conditions or values.
                if (HasAndContainsFixedKey)
                {
                    return true;
                }

                if (!_color.HasColorConditions)
                {
                    return false;
                }
                
                if (!_color.HasColorValues)
                {
                    return false;
                }

                return _color.ColorConditions.HasBridgeToItem &&
                       _color.ColorConditions.BridgeToItemStatus != ItemFileStatuses.Missing;
            }
        }

        private bool HasAndContainsFixedKey
        {
            get
            {
                return ContainsKey(FixedCurrentInfoKey);
            }
        }

        /// <summary>
        /// Gets the key of the current info object according to the color's current settings and user's selections in the control.
        /// </summary>
        public string CurrentKey
        {
            get
            {
                if (HasAndContainsFixedKey)
                {
                    return FixedCurrentInfoKey;
                }

                IBridgedColorConditionsProvider colorConditions = _color.ColorConditions;
                if (colorConditions == null || !colorConditions.HasBridgeToItem)
                    return null;

                DeltaETolerance deltaETolerance = colorConditions.SelectedTolerance;
                IlluminantColor illuminant = IlluminantProvider.SelectedIlluminant;

                // The key includes the illuminant, yet GetBridgeColorInfo below is not given it,
                // so the cached info depends on the illuminant being read in the same way.
                var result = _bridgeColorInfoKeyProvider.GenerateKey(colorConditions.BridgeToItem, deltaETolerance, illuminant);

                return result;
            }
        }

        /// <summary>
        /// Gets the bridge color info object for the current key, creating and caching it if needed.
        /// </summary>
        public BridgeColorInfo Current
        {
            get
            {
                if (!IsCurrentAvailable)
                {
                    return null;
                }

                // The key is computed outside the lock, so a change to the conditions between
                // reading it and looking it up can store info under a key that no longer matches.
                var key = CurrentKey;

                BridgeColorInfo result;
                lock (_syncRoot)
                {
                    if (!TryGetValue(key, out result))
                    {
                        IBridgedColorConditionsProvider colorConditions = _color.ColorConditions;
                        result = _bridgeUtility.GetBridgeColorInfo(_color, colorConditions.BridgeToItem, colorConditions.SelectedTolerance);
                        if (result != null)
                        {
                            // A null result is not cached, so a failing lookup is tried again on
                            // each access.
                            Add(key, result);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating if the current key has a cached bridge color info value.
        /// </summary>
        public bool HasCurrent
        {
            get
            {
                string key = CurrentKey;
                // This only checks the cache and never computes anything, unlike Current.
                return key != null && ContainsKey(key);
            }
        }

        /// <summary>
        /// Gets a key/value pair where the key is the current key and the value is the current info object.
        /// </summary>
        /// <exception cref="ArgumentException">If the current info is not available.</exception>
        public KeyValuePair<string, BridgeColorInfo> CurrentKeyValue
        {
            get
            {
                if (!IsCurrentAvailable)
                {
                    // The method throws instead of returning null, so callers must test
                    // IsCurrentAvailable first.
                    throw new ArgumentException("Check IsCurrentAvailable first.");
                }

                // The CurrentKey read here can differ from the one Current uses internally if the
                // conditions change in between.
                return new KeyValuePair<string, BridgeColorInfo>(CurrentKey, Current);
            }
        }

        /// <summary>
        /// Sets the current bridge color info object to the specified fixed values.
        /// </summary>
        /// <param name="bridgedColor"></param>
        /// <param name="bridgedValueDescription"></param>
        /// <param name="bridgedValue"></param>
        /// <param name="isOutOfGamutForBridgedColor"></param>
        public void SetCurrentToFixedValues(Color bridgedColor, string bridgedValueDescription, string bridgedValue, bool? isOutOfGamutForBridgedColor)
        {
            BridgeColorInfo current;
            lock (_syncRoot)
            {
                // The old entry is removed first because Dictionary.Add throws on a duplicate key.
                RemoveFixedValues();
                current = new BridgeColorInfo(bridgedColor, bridgedValueDescription, bridgedValue, isOutOfGamutForBridgedColor);
                Add(FixedCurrentInfoKey, current);
            }
        }

        /// <summary>
        /// Removes any fixed values from the dictionary.
        /// </summary>
        public void RemoveFixedValues()
        {
            lock (_syncRoot)
            {
                Remove(FixedCurrentInfoKey);
            }
        }

        #endregion

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Clones all the bridge color info objects in this provider.
        /// </summary>
        /// <returns>A new IBridgeColorInfoAutoProvider with its all its bridge color info objects cloned from this provider's bridge color info objects.</returns>
        /// <remarks>Need to share the object here so we can get at it in the AutoBridge routines. Clones it so that it doesn't update if user bridges the palette to another value.</remarks>
        public IBridgeColorInfoAutoProvider Clone()
        {
            // Create a new class and clone contents 
            IBridgeColorInfoAutoProvider bridgeColorInfoAutoProvider = InjectionContainerHolder.GetInstanceWith<IBridgeColorInfoAutoProvider, Color>(_color);
            bridgeColorInfoAutoProvider.AddRange(this);
            return bridgeColorInfoAutoProvider;
        }
    }
}
