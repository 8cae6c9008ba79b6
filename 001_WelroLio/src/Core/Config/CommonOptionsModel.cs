namespace WelroLio.Core.Config
{
    using WelroLio.Core.Utility;

    /// <summary>
    /// Options attached to the user.
    /// </summary>
    [InjectedSingleton]
    internal class CommonOptionsModel : BaseOptionsModel, ICommonOptionsModel
    {   
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <remarks>Do not call any virtual method in the constructor as the object itself is unviable.</remarks>
        /// <param name="fileUtility">File utility.</param>
        /// <param name="delegateHelper">A thread helper for firing events on the UI thread.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="appFileUtility">Utility for application configuration.</param>
        public CommonOptionsModel(IFileUtility fileUtility, IDelegateHelper delegateHelper, ILogger logger, IAppFileUtility appFileUtility) :
            base(fileUtility, delegateHelper, logger, appFileUtility.GetCommonOptionsFilePath())
        {
        }
    }
}
