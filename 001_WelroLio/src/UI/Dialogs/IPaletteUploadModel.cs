using System.ComponentModel;
using System.Windows;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Dialogs
{
    public interface IPaletteUploadModel : INotifyPropertyChanged 
    {
        /// <summary>
        /// Returns false when the palette cannot be uploaded, with the reason passed back through
        /// error.
        /// </summary>
        bool Validate(Palette palette, ref string error);
        void Load(Palette palette, Window window);
        void Upload();

        // For binding to the dialog window in the XAML
        string Username { get; set; }
        string Password { get; set; }
        bool RememberCredentials { get; set; }
        bool PrivatePalette { get; set; }
        bool EnableBasedOnUpload { get; }
        bool UploadEnabled { get; }
        bool IsUploading { get; set; }
        string EmailMessage { get; set; }
        string EmailAddresses { get; set; }

        // Call this from the code behind in the event that we close with the diag results being OK
        void StoreCredentials();
    }
}
