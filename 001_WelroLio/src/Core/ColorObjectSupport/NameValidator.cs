/*
 * Checks a proposed name against the other items in a list: it returns false with a resource
 * message for a blank or duplicate name, and true with a null message otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Properties;

namespace WelroLio.Core.ColorObjectSupport {

  [InjectedSingleton]
  public class NameValidator : INameValidator {

    public bool ValidateName<T>(IList<T> items, T item, string newName, out string errorMessage) where T : class,INamedIdentifiedItem {
      if (string.IsNullOrWhiteSpace(newName)) {
        errorMessage = Resources.NameValidator_EmptyError;
        return false;
      }
      // Reference inequality skips the item itself, so keeping its current name passes; string
      // Equals here is ordinal and case-sensitive.
      var duplicateCount = items.Count(p => p.Name.Equals(newName) && p != item);
      if (duplicateCount > 0) {
        errorMessage = Resources.NameValidator_DuplicateError;
        return false;
      }
      errorMessage = null;
      return true;
    }
  }
}
