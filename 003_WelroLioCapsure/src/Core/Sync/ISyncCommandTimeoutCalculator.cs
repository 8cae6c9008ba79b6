/*
 * Declares deriving an upload command timeout, in milliseconds, from the path of the file being
 * uploaded.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncCommandTimeoutCalculator
    {
        int GetTimeoutMsForFileUpload( string filePath );
    }
}
