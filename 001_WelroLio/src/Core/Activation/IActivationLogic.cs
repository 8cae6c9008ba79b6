using WelroLio.Core.Config;

namespace WelroLio.Core.Activation
{
    /// <summary>
    /// The licence gate: activation state of this computer and the trial.
    /// </summary>
    public interface IActivationLogic
    {
        string ComputerActivationCode { get; }
        int TrialDaysRemaining { get; }
        bool IsActivated { get; }
        bool StoreComputerActivationCode();
        bool TrialTimeRemaining { get; }
        bool CanRunApplication { get; }
        bool DecodeResponse(string response, string activationCode, string serialNumber, out int webResult);
    }
}
