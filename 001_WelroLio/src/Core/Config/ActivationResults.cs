namespace WelroLio.Core.Config
{
    /// <summary>
    /// Outcome of an activation attempt.
    /// </summary>
    public enum ActivationResults
    {
        /// <summary>
        /// Zero means no result has been reported.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Activation succeeded.
        /// </summary>
        Success = 1,
        /// <summary>
        /// Activation was refused.
        /// </summary>
        Failure = 2,
        /// <summary>
        /// Activation could not be completed because an error occurred.
        /// </summary>
        Error = 3,
        /// <summary>
        /// The registration server could not be reached.
        /// </summary>
        NetworkError = 4,
        /// <summary>
        /// The server answered, but the activation did not succeed.
        /// </summary>
        UnknownError = 5
    }
}
