/*
 * Wraps the profile app list in one root object for the XML serializer wrapper.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    using System.Collections.Generic;

    using WelroLio.Core.ItemObjects;

    /// <summary>
    /// List of ProfileApps
    /// </summary>
    public class ProfileAppList
    {
        public List<ProfileApp> ProfileApps { get; set; }
    }
}
