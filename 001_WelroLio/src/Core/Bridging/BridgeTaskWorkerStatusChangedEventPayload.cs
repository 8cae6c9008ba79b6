/*
 * Event payload reporting whether the bridge task worker is running, fixed at construction.
 */
namespace WelroLio.Core.Bridging
{
    [IsImmutable]
    public class BridgeTaskWorkerStatusChangedEventPayload
    {
        public BridgeTaskWorkerStatusChangedEventPayload(bool isRunning)
        {
            IsRunning = isRunning;
        }

        public bool IsRunning { get; private set; }
    }
}
