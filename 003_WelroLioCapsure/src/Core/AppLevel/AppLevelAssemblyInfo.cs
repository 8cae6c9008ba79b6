using WelroLio.Core.Config;

// The app plug-in loader takes plug-ins only from assemblies of the program's suite level (the program and its library
// carry the same level in their AppAndSuiteLevel attribute).
[assembly: AppSuiteLevel("WelroLio (Suite)")]
