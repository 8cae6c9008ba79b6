/*
 * Holds import errors in a lazily created list that is shared by whoever gets the singleton.
 * Callers add entries while importing and clear the list between runs.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport
{
    public class ImportError
    {
        public ImportError(bool isError, string subject, string message)
        {
            IsError = isError;
            Subject = subject;
            Message = message;
        }

        public bool IsError { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }

    [InjectedSingleton]
    public class ImportErrorCollector : IImportErrorCollector
    {
        List<ImportError> _errors;

        /// <summary>
        /// Creates the list on first access, so Errors is never null and Clear works before any
        /// error is added.
        /// </summary>
        public List<ImportError> Errors { get { return _errors ?? (_errors = new List<ImportError>()); } }
        /// <summary>
        /// Counts every entry, including those added with isError false.
        /// </summary>
        public bool HasErrors { get { return Errors.Count > 0; } }

        public void Clear()
        {
            Errors.Clear();
        }

        public void AddError(bool isError, string subject, string message)
        {
            Errors.Add(new ImportError(isError, subject, message));
        }
    }
}
