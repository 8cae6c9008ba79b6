namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// note: apparently one is not allowed to declare a delegate with optional args when event needs to be serialized -as are we with the MessageBus
    /// http://stackoverflow.com/questions/2102241/how-to-make-delegate-method-have-optional-parameters
    /// (bah - no helper method with that signature then - so you have to provide all the null args again..)
    /// </summary>
    public delegate void PreviousPageRequestedDelegate(IWizardPage senderPage, object userData);

    /// <summary>
    /// note: apparently one is not allowed to declare a delegate with optional args when event needs to be serialized -as are we with the MessageBus
    /// http://stackoverflow.com/questions/2102241/how-to-make-delegate-method-have-optional-parameters
    /// </summary>
    public delegate void NextPageRequestedDelegate(IWizardPage senderPage, IWizardPage nextPage, object userData);

    /// <summary>
    /// Asks the controller to return to the first page; it carries no user data.
    /// </summary>
    public delegate void FirstPageRequestedDelegate(IWizardPage senderPage);
}
