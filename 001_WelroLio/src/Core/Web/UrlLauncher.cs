/*
 * Opens a URL through the process utility, first rewriting it to a regional site when it begins
 * with the fixed default-site prefix. LaunchUrl reads the current thread culture and looks for the
 * first map key contained in that culture's English name. It swaps the prefix for the mapped
 * domain, or logs at info level when no key matches, and in every case then hands the resulting
 * URL to the process utility.
 */
using System.Collections.Generic;
using System.Globalization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Web
{
    public class UrlLauncher : IUrlLauncher
    {
        private readonly IProcessUtility _processUtility;
        private readonly Config.ICultureUtility _cultureUtility;
        private readonly ILogger _logger;

        /// <summary>
        /// Keys are matched as substrings of CultureInfo.EnglishName, not as culture codes, so each
        /// key must be the country or region text that appears in that name. Several keys share one
        /// domain, and China and PRC lead to the same site.
        /// </summary>
        private static readonly Dictionary<string, string> CultureToDomainMap = new Dictionary<string, string>
        {
            {"Australia", "http://au.zenvira.com"},
            {"Austria", "http://www.zenvira.de"},
            {"Belgium", "http://www.zenvira-europe.com"},
            {"Brazil", "http://www.zenvirabr.com.br"},
            {"China", "http://cn.zenvira.com"},
            {"PRC", "http://cn.zenvira.com"},
            {"Denmark", "http://www.zenvira-europe.com"},
            {"Finland", "http://www.zenvira-europe.com"},
            {"France", "http://www.zenvira-france.com"},
            {"Germany", "http://www.zenvira.de"},
            {"Hong Kong", "http://hk.zenvira.com"},
            {"Indonesia", "http://id.zenvira.com"},
            {"India", "http://in.zenvira.com"},
            {"Ireland", "http://ir.zenvira.co.uk"},
            {"Italy", "http://www.zenvira-italia.com"},
            {"Japan", "http://www.zenvira.jp"},
            {"Korea", "http://kr.zenvira.com"},
            {"Malaysia", "http://my.zenvira.com"},
            {"Netherlands", "http://www.zenvira-europe.com"},
            {"New Zealand", "http://nz.zenvira.com"},
            {"Norway", "http://www.zenvira-europe.com"},
            {"Pakistan", "http://pk.zenvira.com"},
            {"Philippines", "http://ph.zenvira.com"},
            {"Portugal", "http://www.zenvira-europe.com"},
            {"South Africa", "http://sa.zenvira.co.uk"},
            {"Singapore", "http://sg.zenvira.com"},
            {"Spain", "http://www.zenvira-espana.com"},
            {"Sweden", "http://www.zenvira-europe.com"},
            {"Taiwan", "http://hk.zenvira.com"},
            {"Thailand", "http://th.zenvira.com"},
            {"United Kingdom", "http://www.zenvira.co.uk"}
        };

        public UrlLauncher(IProcessUtility processUtility, Config.ICultureUtility cultureUtility, ILogger logger)
        {
            _processUtility = processUtility;
            _cultureUtility = cultureUtility;
            _logger = logger;
        }

        public void LaunchUrl(string url)
        {
            var urlToLaunch = url;
            CultureInfo currentThreadCulture = _cultureUtility.CurrentThreadCulture;
            // Only URLs starting with the default-site prefix are rewritten; any other URL, or a
            // null culture, passes through unchanged and unlogged. A null url throws here.
            if (url.StartsWith("http://www.zenvira.com") && currentThreadCulture != null)
            {
                bool foundLocalizedDomain = false;
                string currentThreadCultureName = currentThreadCulture.EnglishName;
                foreach (var entry in CultureToDomainMap)
                {
                    string displayName = entry.Key;
                    string replacementDomain = entry.Value;
                    // For example, an English name of "English (United Kingdom)" contains "United
                    // Kingdom", so that entry's domain is used and the loop stops at this first
                    // match.
                    if (currentThreadCultureName.Contains(displayName))
                    {
                        foundLocalizedDomain = true;
                        // Replace swaps every occurrence of the prefix in the URL, not only the
                        // leading one.
                        urlToLaunch = url.Replace("http://www.zenvira.com", replacementDomain);
                        break;
                    }
                }
                if (!foundLocalizedDomain)
                    _logger.InfoFormat("No localized Zenvira URL to launch was found for current culture [{0}]",
                        currentThreadCultureName);
            }
            _processUtility.LaunchUrl(urlToLaunch);
        }
    }
}
