/*
 * Declares three portal calls: a search that returns a string, a palette upload that takes CXF
 * data and returns an int, and an update check that returns a bool.
 */
namespace WelroLio.Core.Web
{
    public interface IPortalWSClient
    {
        string SemanticSearch(string searchTerm);
        int UploadPalette(string cxfData, string emailAddresses, string emailMessage, bool isPrivate, string username, string password);
        bool CheckUpdatesAvailable(string appLevel, string appVersion);
    }
}
