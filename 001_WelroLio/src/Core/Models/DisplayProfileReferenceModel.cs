/*
 * Shares one profile-to-Lab transformer per display index among callers by reference counting.
 * RetainDisplayProfile creates the transformer on first use and returns its profile handle,
 * GetProfileLabTransformer reads the cached one, and ReleaseDisplayProfile disposes it when the
 * last holder lets go. All three touch the dictionary under one lock, and each retain must be
 * matched by exactly one release.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class DisplayProfileReferenceModel : IDisplayProfileReferenceModel
    {
        private readonly IProfileUtility _profileUtility;
        private readonly IInjectionContainer _injectionContainer;
        private readonly ILogger _logger;
        private readonly IDictionary<int, IProfileLabTransformerReference> _profileLabTransformerReferences;
        private readonly object _syncRoot = new object();

        public DisplayProfileReferenceModel(IProfileUtility profileUtility, IInjectionContainer injectionContainer, ILogger logger)
        {
            _profileUtility = profileUtility;
            _injectionContainer = injectionContainer;
            _logger = logger;
            _profileLabTransformerReferences = new Dictionary<int, IProfileLabTransformerReference>();
        }

        public IXRProfileInfo RetainDisplayProfile(int displayIndex)
        {
            lock (_syncRoot)
            {
                IProfileLabTransformerReference profileLabTransformerReference;
                // The first retain for a display fetches its profile handle and takes a fresh
                // transformer from the container; later retains reuse that entry and only raise
                // the count.
                if (!_profileLabTransformerReferences.TryGetValue(displayIndex, out profileLabTransformerReference))
                {
                    var profileHandle = _profileUtility.GetProfileHandleForDisplay(displayIndex);
                    var profileLabTransformer = _injectionContainer.GetInstance<IProfileLabTransformer>();
                    profileLabTransformer.ProfileHandleWrapper = profileHandle;

                    profileLabTransformerReference = new IProfileLabTransformerReference(profileLabTransformer);
                    _profileLabTransformerReferences.Add(displayIndex, profileLabTransformerReference);
                }
                profileLabTransformerReference.ReferenceCount += 1;
                return profileLabTransformerReference.ProfileLabTransformer.ProfileHandleWrapper;;
            }
        }

        public IProfileLabTransformer GetProfileLabTransformer(int displayIndex)
        {
            lock (_syncRoot)
            {
                // The dictionary indexer throws when the display was never retained, so callers
                // must retain before asking for the transformer.
                var profileLabTransformerReference = _profileLabTransformerReferences[displayIndex];
                return profileLabTransformerReference.ProfileLabTransformer;
            }
        }

        public void ReleaseDisplayProfile(int displayIndex)
        {
            lock (_syncRoot)
            {
                var profileLabTransformerReference = _profileLabTransformerReferences[displayIndex];
                // Example: two retains on display 0 give a count of 2; the first release leaves 1
                // and keeps the entry, the second reaches 0, removes the entry and disposes the
                // transformer. Releasing an index with no entry throws.
                if (--profileLabTransformerReference.ReferenceCount == 0)
                {
                    _profileLabTransformerReferences.Remove(displayIndex);
                    profileLabTransformerReference.ProfileLabTransformer.Dispose();
                }
            }
        }

        /// <summary>
        /// The action runs outside the lock, with the profile kept retained for its duration and
        /// released afterward.
        /// </summary>
        public void WorkWithDisplayProfile(int displayIndex, Action<IXRProfileInfo> action)
        {
            var profileHandle = RetainDisplayProfile(displayIndex);
            action(profileHandle);
            ReleaseDisplayProfile(displayIndex);
        }

        private class IProfileLabTransformerReference
        {
            public IProfileLabTransformerReference(IProfileLabTransformer profileLabTransformer)
            {
                ProfileLabTransformer = profileLabTransformer;
            }

            public IProfileLabTransformer ProfileLabTransformer { get; private set; }
            public int ReferenceCount { get; set; }
        }
    }
}
