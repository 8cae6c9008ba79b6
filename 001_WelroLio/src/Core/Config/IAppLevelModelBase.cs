namespace WelroLio.Core.Config
{
    /// <summary>
    /// AppLevelModel is the default implementation the container injects.
    /// </summary>
    [InjectByDefaultUsing(typeof(AppLevelModel))]
    public interface IAppLevelModelBase
    {
        /// <summary>
        /// Title text shown for app globe and window, empty string if none configured.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// If this app is part of a suite, then this property will be the title of the suite
        /// which will be shown in window title text.
        /// <para />
        /// Empty string if not.
        /// </summary>
        string SuiteTitle { get; }
    }
}
