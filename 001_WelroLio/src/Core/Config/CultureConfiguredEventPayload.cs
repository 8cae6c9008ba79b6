namespace WelroLio.Core.Config
{
    /// <summary>
    /// Event payload to send to listeners after the culture has been configured.
    /// </summary>
    [IsImmutable]
    public class CultureConfiguredEventPayload
    {
        /// <summary>
        /// Carries no data; only the event type matters to listeners.
        /// </summary>
        public CultureConfiguredEventPayload()
        {
        }        
    }
}
