/*
 * Maps any number of image file names, passed as params, to an array of names.
 */
namespace WelroLio.Core.Utility
{
    public interface ITempImageFileUtility
    {
        string[] GetSafeImageFilenames(params string[] imageFileNames);
    }
}
