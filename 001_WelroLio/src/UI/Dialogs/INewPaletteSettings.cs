/*
 * Settable settings for a new palette: name, description, customer name and notes, and two bool
 * options.
 */
namespace WelroLio.UI.Dialogs
{
    public interface INewPaletteSettings
    {
        string PaletteName { get; set; }
        string PaletteDescription { get; set; }
        string CustomerName { get; set; }
        string CustomerNotes { get; set; }
        bool CreatePaletteInAutoFolder { get; set; }
        bool AllowEditingPaletteName { get; set; }
    }
}
