/*
 * Wraps the licensing steps: getting and storing the computer's activation code, checking
 * registration, starting a trial, decoding a server response, and finding the license file.
 */
namespace WelroLio.Core.Config
{
    public interface IActivationProcessorWrapper
    {
        string GetComputerActivationCode();

        RegisteredResults IsComputerRegistered();

        bool StoreComputerActivationCode();

        int GetTrialTimeRemaining();

        bool BeginTrial();

        bool DecodeResponse(string response, string activationCode, string serialNumber, out int webResult);

        string GetLicenseFilePath();
    }
}
