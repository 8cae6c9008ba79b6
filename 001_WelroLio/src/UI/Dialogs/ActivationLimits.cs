/*
 * Activation scope: a single computer, limited computers or unlimited computers, with NotSet as
 * zero.
 */
namespace WelroLio.UI.Dialogs
{
    public enum ActivationLimits
    {
        NotSet = 0,
        SingleComputer,
        LimitedComputers,
        UnlimitedComputers
    }
}
