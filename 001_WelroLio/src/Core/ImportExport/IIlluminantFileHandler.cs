/*
 * Exposes a string-keyed dictionary of IlluminantColor objects through a get-only property.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IIlluminantFileHandler
    {
        IDictionary<string, IlluminantColor> IlluminantToFileMap { get; }
    }
}
