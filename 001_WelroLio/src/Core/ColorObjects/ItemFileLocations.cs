/*
 * Where an item's file is kept, Application or System, with NotSet as the zero default.
 */
namespace WelroLio.Core.ColorObjects
{
    public enum ItemFileLocations
    {
        NotSet = 0,
        Application,
        System,
    }
}
