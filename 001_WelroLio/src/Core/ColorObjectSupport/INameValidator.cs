using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport {
    /// <summary>
    /// Checks a proposed name against the other items in the list.
    /// </summary>
    public interface INameValidator {

        /// <returns>True when the name is valid; otherwise the error message describes the problem.</returns>
        bool ValidateName<T>(IList<T> items, T item, string newName, out string errorMessage)
            where T : class, INamedIdentifiedItem;
    }
}
