/*
 * Upload outcomes with explicit values 0 to 3, with Success as the zero default.
 */
namespace WelroLio.Core.Web
{
    public enum UploadResults
    {
        Success = 0,
        AuthenticationProblem = 1,
        MalformedCxf = 2,
        UnknownError = 3
    }
}
