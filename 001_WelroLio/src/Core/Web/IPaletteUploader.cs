/*
 * Uploads a palette with recipients, a message, a privacy flag and credentials, and returns an
 * UploadResults value.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Web
{
    public interface IPaletteUploader
    {
        UploadResults Upload(Palette palette, string emailAddresses, string message, bool isPrivate, string username, string password);
    }
}
