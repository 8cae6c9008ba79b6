/*
 * Collects import errors, each added with an error flag, a subject and a message, and can be
 * cleared.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IImportErrorCollector
    {
        List<ImportError> Errors { get; }
        bool HasErrors { get; }

        void Clear();
        void AddError(bool isError, string subject, string message);
    }
}
