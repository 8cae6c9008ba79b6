using WelroLio.Core.Config;

// The application's suite and app level: the app plug-in loader takes the edition plug-ins of this level only.
[assembly: AppAndSuiteLevel("WelroLio (Suite)", "WelroLio Capsure (Edition)")]
