namespace WelroLio.Core.Events
{
    /// <summary>
    /// The aggregator that EventAggregatorWrapper passes its calls to.
    /// </summary>
    public interface IEventAggregatorImplementation : IEventAggregatorBase
    {
    }
}
