/*
 * Says when queued batch file operations run: not here, immediately, or only if no elevation is
 * needed.
 */
namespace WelroLio.Core.ImportExport
{
    public enum RunBatchDirective
    {
        DoNotRun,
        RunImmediately,
        RunIfNoElevationRequired
    }

}
