/*
 * Keeps a lock-guarded list of color specs that starts with five default illuminant and observer
 * pairs, and publishes an event through the event aggregator after each addition, removal or
 * replacement. Lookups search the list in order and return the first match. FindOrAddColorSpec
 * reuses an existing equal spec, so callers share one instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class ColorSpecListModel : IColorSpecListModel
    {
        public static readonly IColorSpec DefaultAColorSpec = new ColorSpec(IlluminantTypes.A, ObserverTypes.Two);
        public static readonly IColorSpec DefaultD50ColorSpec = new ColorSpec(IlluminantTypes.D50, ObserverTypes.Two);
        public static readonly IColorSpec DefaultD65ColorSpec = new ColorSpec(IlluminantTypes.D65, ObserverTypes.Two);
        public static readonly IColorSpec DefaultF2ColorSpec = new ColorSpec(IlluminantTypes.F2, ObserverTypes.Two);
        public static readonly IColorSpec DefaultD6510ColorSpec = new ColorSpec(IlluminantTypes.D65, ObserverTypes.Ten);

        /// <summary>
        /// These reuse the instances above, so reference comparisons against them match entries in
        /// the list; DefaultSpectralColorSpec is a separate instance that InitColorSpecs does not
        /// add.
        /// </summary>
        public static readonly IColorSpec DefaultSrgbColorSpec = DefaultD65ColorSpec;
        public static readonly IColorSpec DefaultXyzColorSpec = DefaultD50ColorSpec;
        public static readonly IColorSpec DefaultFileStorageSpec = DefaultD50ColorSpec;
        public static readonly IColorSpec DefaultCmykColorSpec = DefaultD50ColorSpec;
        public static readonly IColorSpec DefaultSpectralColorSpec = new ColorSpec(380, 10);

        private readonly IEventAggregatorWrapper _eventAggregator;
        /// <summary>
        /// Guards WriteableColorSpecs; C# lock is re-entrant, so code holding it can call
        /// ColorSpecs or AddColorSpec, which take it again.
        /// </summary>
        private readonly object _lockObject = new object();

        public ColorSpecListModel(IEventAggregatorWrapper eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InitColorSpecs();
        }

        private void InitColorSpecs()
        {
            lock (_lockObject)
            {
                WriteableColorSpecs = new List<IColorSpec>();
                WriteableColorSpecs.Add(DefaultAColorSpec);
                WriteableColorSpecs.Add(DefaultD50ColorSpec);
                WriteableColorSpecs.Add(DefaultD65ColorSpec);
                WriteableColorSpecs.Add(DefaultF2ColorSpec);
                WriteableColorSpecs.Add(DefaultD6510ColorSpec);
            }
        }

        private List<IColorSpec> WriteableColorSpecs { get; set; }

        public ReadOnlyCollection<IColorSpec> ColorSpecs
        {
            get
            {
                lock (_lockObject)
                {
                    // AsReadOnly wraps the live list rather than copying it, so the returned
                    // collection shows later additions and removals.
                    return WriteableColorSpecs.AsReadOnly();
                }
            }
        }

        public IColorSpec FindColorSpecNamed(string colorSpecName)
        {
            lock (_lockObject)
            {
                // Names are compared with ==; null is returned when nothing matches.
                var matchingColorSpec = ColorSpecs.FirstOrDefault(
                    colorSpec => colorSpec.Name == colorSpecName);
                return matchingColorSpec;
            }
        }

        public IColorSpec FindOrAddColorSpec(IColorSpec colorSpecToCompare)
        {
            lock (_lockObject)
            {
                var matchingColorSpec = ColorSpecs.FirstOrDefault(
                    eachSpec => eachSpec != null && eachSpec.Equals(colorSpecToCompare, false));

                if (matchingColorSpec == null)
                {
                    matchingColorSpec = colorSpecToCompare;
                    // AddColorSpec runs while this lock is held, so the added event is published
                    // before the lock is released. If nothing matches and the argument is null,
                    // nothing is added and null is returned.
                    AddColorSpec(matchingColorSpec);
                }

                return matchingColorSpec;
            }
        }

        public bool AddColorSpec(IColorSpec colorSpec)
        {
            // Null is rejected without an event; duplicates are not checked, so the same spec can
            // be listed twice.
            if (colorSpec == null) return false;

            lock (_lockObject)
            {
                WriteableColorSpecs.Add(colorSpec);
            }

            _eventAggregator.Publish(new ColorSpecAddedEventPayload(colorSpec));

            return true;
        }

        public void RemoveColorSpec(IColorSpec colorSpec)
        {
            lock (_lockObject)
            {
                WriteableColorSpecs.Remove(colorSpec);
            }

            // Published whether or not the spec was in the list.
            _eventAggregator.Publish(new ColorSpecRemovedEventPayload(colorSpec));
        }

        public bool UpdateColorSpec(IColorSpec oldColorSpec, IColorSpec newColorSpec)
        {
            var replacementMade = false;

            lock (_lockObject)
            {
                // Contains and IndexOf both find the first entry equal to oldColorSpec, and
                // RemoveAt then Insert at that index keeps the list order. Example: replacing the
                // second of five specs leaves the new spec at index 1. The event is published only
                // when a replacement was made.
                if (WriteableColorSpecs.Contains(oldColorSpec))
                {
                    var index = WriteableColorSpecs.IndexOf(oldColorSpec);
                    WriteableColorSpecs.RemoveAt(index);
                    WriteableColorSpecs.Insert(index, newColorSpec);
                    replacementMade = true;
                }
            }

            if (replacementMade)
            {
                _eventAggregator.Publish(new ColorSpecReplacedEventPayload(oldColorSpec, newColorSpec));
            }

            return replacementMade;
        }
    }
}
