/*
 * Kinds of batched file operation, with NotSet as the zero default.
 */
namespace WelroLio.Core.ImportExport
{
    public enum BatchFileOperationTypes
    {
        NotSet = 0,
        CreateDirectory,
        Copy,
        Move,
        Delete,
        Custom,
    }
}
