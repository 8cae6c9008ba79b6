using System;
using System.IO;
using System.Reflection;
using WelroLio.Core.Config;
using WelroLio.Properties;
using WelroLio.UI.Core;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Uses an embedded resource to write a file to disk
    /// </summary>
    [InjectedSingleton]
    public class ResourceWriter : IResourceWriter
    {
        private readonly IFileUtility _fileUtility;
        private readonly ILogWrapper _logWrapper;

        public ResourceWriter(IFileUtility fileUtility, ILogWrapper logWrapper)
        {
            _fileUtility = fileUtility;
            _logWrapper = logWrapper;
        }

        /// <summary>
        /// Throws an exception that we can handle that indicates we're missing a resource. Doesn't happen in design mode.
        /// </summary>
        /// <param name="resourcePath">Path of the resource in the app</param>
        public void ThrowMissingResourceExc(string resourcePath)
        {
            // In design mode this returns without throwing, so callers must not assume control
            // never comes back from this call.
            if (DesignModeHelper.IsInDesignMode)
                return;

            // The resource path fills the message's format placeholder, so the localized text must
            // contain a {0} slot.
            var message = string.Format(Resources.ResourceWriter_Missing_application_resource_Message, resourcePath);
            throw new ApplicationException(message);
        }

        /// <summary>
        /// Returns true if successful, false if not
        /// </summary>
        /// <param name="assembly">Uses the executing assembly if no assembly is passed in</param>
        public bool WriteEmbeddedResourceToDisk(string resourcePath, string outputPath, Assembly assembly = null)
        {
            // When no assembly is given, the lookup runs against the assembly this class is
            // compiled into, not the caller's.
            assembly = assembly ?? Assembly.GetExecutingAssembly();
            using (Stream stream = assembly.GetManifestResourceStream(string.Format(resourcePath)))
            {
                // A missing resource gives false rather than an exception, so a caller can choose
                // to follow up with ThrowMissingResourceExc.
                if (stream == null)
                    return false;

                //Read the resource into memory
                int streamLength = (int) stream.Length;
                byte[] contents = new byte[streamLength];

                stream.Read(contents, 0, streamLength);

                //Write the resource to disk
                try
                {
                    _fileUtility.WriteBytesToFile(contents, outputPath);
                    return true;
                }
                catch (Exception e)
                {
                    _logWrapper.ErrorFormat("Got an error writing resource [{0}] to [{1}]:{2}{3}", resourcePath, outputPath, Environment.NewLine, e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads an embedded resource and returns its value as a string
        /// </summary>
        public string ReadEmbeddedResourceAsString(string resourcePath, Assembly assembly = null)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();
            using (Stream stream = assembly.GetManifestResourceStream(string.Format(resourcePath)))
            {
                // Null means the resource is missing; a resource that exists but is empty gives an
                // empty string instead.
                if (stream == null)
                    return null;

                // Disposing the reader also disposes the stream, and the outer using then disposes
                // it a second time, which Stream allows.
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
