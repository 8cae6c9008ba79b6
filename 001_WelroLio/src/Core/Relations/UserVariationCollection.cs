/*
 * Keeps a short most-recent-first history of colors, capped at a limit that defaults to
 * MaxNumberStepsVariation, and rejects a color whose delta E against any stored color is exactly
 * zero.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.StateTrackers;
using StructureMap;

namespace WelroLio.Core.Relations
{
    [InjectedSingleton]
    public class UserVariationCollection : IUserVariationCollection
    {
        /// <summary>
        /// Serves as the default history size here and as the step cap in
        /// UserVariationRelationWorker.GetStepColors, so changing it affects both.
        /// </summary>
        public const int MaxNumberStepsVariation = 6;

        private readonly List<Color> _colorList;
        private readonly int _limitNumberOfColors;

        private readonly IDefaultDeltaEToleranceProvider _defaultDeltaEToleranceProvider;
        private readonly IDeltaEUtility _deltaEUtility;
        
        [DefaultConstructor]
        public UserVariationCollection(IDefaultDeltaEToleranceProvider defaultDeltaEToleranceProvider, IDeltaEUtility deltaEUtility) : this(MaxNumberStepsVariation, defaultDeltaEToleranceProvider, deltaEUtility)
        { }

        public UserVariationCollection(int limitNumberOfColors, IDefaultDeltaEToleranceProvider defaultDeltaEToleranceProvider, IDeltaEUtility deltaEUtility)
        {
            _limitNumberOfColors = limitNumberOfColors;
            _deltaEUtility = deltaEUtility;
            _defaultDeltaEToleranceProvider = defaultDeltaEToleranceProvider;
            _colorList = new List<Color>();
        }

        /// <summary>
        /// Example with the default limit of 6: a sixth distinct color makes Count 6. A seventh is
        /// inserted at 0, Count becomes 7, and RemoveAt(6) drops the oldest entry. A duplicate is
        /// not added and is not moved to the front.
        /// </summary>
        public void AddColor(Color colorToAdd)
        {
            if(CheckForDuplicateColor(colorToAdd))
            {
                // always add to the front of the list
                _colorList.Insert(0, colorToAdd);

                // if the list now contains too many items, remove the last one
                if (_colorList.Count > _limitNumberOfColors)
                {
                    _colorList.RemoveAt(_limitNumberOfColors);
                }
            }
        }

        public int Count
        {
            get { return _colorList.Count; }
        }

        public Color this[int index]
        {
            get
            {
                // Indexes at or past Count yield null instead of throwing.
                if(index >= _colorList.Count)
                {
                    return null;
                }

                return _colorList[index];
            }
        }

        /// <summary>
        /// Returns true when the color may be added, that is when no stored color has a delta E of
        /// exactly 0 under the default tolerance; an empty list returns true.
        /// </summary>
        private bool CheckForDuplicateColor(Color colorToAdd)
        {
            foreach (var color in _colorList)
            {
                double deltaE = _deltaEUtility.GetColorDeltaE(color, colorToAdd, _defaultDeltaEToleranceProvider.DefaultTolerance);
                if( deltaE == 0 )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
