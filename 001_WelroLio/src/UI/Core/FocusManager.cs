/*
 * Tracks whether the application is active by subscribing to Application.Activated and Deactivated
 * at construction, so Application.Current must exist then. Each change first sets IsFocused, then
 * publishes an AppFocusChangedEventPayload through the event aggregator, then raises FocusChanged.
 * IsFocused stays false until the first event arrives.
 */
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.UI.Core
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class FocusManager : IFocusManager
    {
        private readonly IEventAggregatorWrapper _eventAggregator;
        public event System.Action<bool> FocusChanged;
        public FocusManager(IEventAggregatorWrapper eventAggregator)  {
            _eventAggregator = eventAggregator;
            RegisterListeners();
        }
        private void RegisterListeners() {
            var app = System.Windows.Application.Current;
            app.Activated += (param0, param1) => SetAndPublishAppFocusChanged(true);
            app.Deactivated += (param0, param1) => SetAndPublishAppFocusChanged(false);
        }
        private void SetAndPublishAppFocusChanged(bool isFocused) {
            IsFocused = isFocused;
            _eventAggregator.Publish(new AppFocusChangedEventPayload(isFocused));
            FocusChanged?.Invoke(isFocused);
        }
        public bool IsFocused { get; private set; }
    }
    [WelroLio.Core.IsImmutable]
    public class AppFocusChangedEventPayload {
        public AppFocusChangedEventPayload(bool isFocused)
        {
            IsFocused = isFocused;
        }
        
        public bool IsFocused { get; private set; }
    }
}
