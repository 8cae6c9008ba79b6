namespace WelroLio.Core.Models
{
    /// <summary>
    /// Arguments for the app quit requested event.
    /// </summary>
    [IsImmutable]
    public class AppQuitRequestedEventPayload
    {
    }
}
