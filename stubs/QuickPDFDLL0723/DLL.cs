// Part of the stand-in for the Quick PDF Library wrapper (see PDFLibrary.cs): the rest of the partial DLL
// class whose RegisterForShutdown is in 001_WelroLio/src/QuickPDFDLL0723/DLL.cs. It numbers the library
// instances and releases those registered for shutdown when the process exits.
namespace QuickPDFDLL0723
{
    using System;
    using System.Collections.Generic;

    partial class DLL
    {
        private static int _lastInstanceID;

        private readonly List<int> shutDownList = new List<int>();
        private readonly Dictionary<int, PDFLibrary> _instances = new Dictionary<int, PDFLibrary>();

        public DLL(string dllFileName)
        {
            FileName = dllFileName;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => ReleaseRegistered();
        }

        public string FileName { get; private set; }

        public int CreateLibrary(PDFLibrary library)
        {
            var instanceID = ++_lastInstanceID;
            _instances[instanceID] = library;
            return instanceID;
        }

        private void ReleaseRegistered()
        {
            foreach (var instanceID in shutDownList)
            {
                PDFLibrary library;
                if (!_instances.TryGetValue(instanceID, out library)) continue;
                library.ReleaseLibrary();
                _instances.Remove(instanceID);
            }
        }
    }
}
