/*
 * Caches the name, id and primary flag of each attached display and answers count, primary-index
 * and name queries from that cache. The first read of DisplayInfos builds the cache from the
 * native display list. Later reads reuse that cache for as long as the model lives.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class DisplayListModel : IDisplayListModel
    {
        private class DisplayInfo
        {
            public DisplayInfo(int displayIndex, string name, bool isPrimary)
            {
                Name = name;
                DisplayIndex = displayIndex;
                IsPrimary = isPrimary;
            }

            public string Name { get; private set; }
            public int DisplayIndex { get; private set; }
            public bool IsPrimary { get; private set; }
        }

        private IList<DisplayInfo> _displayInfos;

        private IList<DisplayInfo> DisplayInfos
        {
            get { return _displayInfos ?? GenerateDisplayInfos(); }
        }

        private IList<DisplayInfo> GenerateDisplayInfos()
        {
            // _displayInfos is assigned before it is filled, so the DisplayInfos getter returns
            // this list on every later read.
            _displayInfos = new List<DisplayInfo>();
            var wrappers = XRDisplayInfo.GetDisplayInfos();
            foreach (var eachWrapper in wrappers)
            {
                // The native DisplayId is stored as DisplayIndex, so the indexes passed to
                // GetDisplayName and returned by PrimaryDisplayIndex are these ids.
                _displayInfos.Add(new DisplayInfo(eachWrapper.DisplayId, eachWrapper.DisplayName, eachWrapper.IsPrimary));
            }

            return _displayInfos;
        }

        #region IDisplayListModel Members

        public int DisplayCount
        {
            get { return DisplayInfos.Count; }
        }

        public int PrimaryDisplayIndex
        {
            get
            {
                var display = DisplayInfos.Where(eachInfo => eachInfo.IsPrimary)
                    .FirstOrDefault();
                // When no display is marked primary, including when the list is empty, index 0 is
                // returned.
                if (display == null)
                {
                    return 0;
                }

                return display.DisplayIndex;
            }
        }

        public string GetDisplayName(int displayIndex, string defaultNameFormat)
        {
            var name = DisplayInfos.Where(eachInfo => eachInfo.DisplayIndex == displayIndex)
                .Select(eachInfo => eachInfo.Name)
                .FirstOrDefault();
            // A missing or empty name falls back to defaultNameFormat with a one-based number. For
            // example, index 1 with the format "Display {0}" gives "Display 2".
            if (string.IsNullOrEmpty(name))
            {
                name = string.Format(defaultNameFormat, displayIndex + 1);
            }

            return name;
        }

        #endregion
    }
}
