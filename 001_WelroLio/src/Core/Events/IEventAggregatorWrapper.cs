namespace WelroLio.Core.Events
{
    /// <summary>
    /// The program's event bus: publish a payload to the listeners subscribed to its type.
    /// </summary>
    public interface IEventAggregatorWrapper : IEventAggregatorBase
    {
    }
}
