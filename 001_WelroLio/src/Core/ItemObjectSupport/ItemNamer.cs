/*
 * Produces names for new items that do not clash with untitled siblings. It scans the target
 * container for same-kind items named after the base name, optionally followed by a space and a
 * number. It then appends one more than the highest number in the unbroken run starting at 1, or
 * returns the base name unchanged when no such item exists.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Properties;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectedSingleton]
    public class ItemNamer : IItemNamer
    {
        public string GetName(ContainerItem containerItem, bool isPalette)
        {
            var untitledName = GetUntitledName(isPalette);
            return GetUniqueName(isPalette, containerItem, untitledName);
        }

        public string GetPaletteName(ContainerItem containerItem, string defaultName)
        {
            // Don't add numbering to untitled palette if there isn't already an untitled palette or an involved numbered untitled palette
            if (defaultName.CompareTo(Resources.ItemNamer_Untitled_Palette) == 0) 
                return GetName(containerItem, true);
            return GetUniqueName(true, containerItem, defaultName);
        }

        static string GetUntitledName(bool isPalette)
        {
            return isPalette ? Resources.ItemNamer_Untitled_Palette : Resources.ItemNamer_Untitled_Folder;
        }

        /// <summary>
        /// Compares case-insensitively, and only looks at palettes when isPalette is true and at
        /// containers otherwise. A bare base name counts as 1. A suffix that is not an integer is
        /// skipped. Sorted numbers are walked while each equals the last or the last plus one.
        /// Example: numbers 1, 2, 4 stop at 2. Numbers 2, 3 give 0 because 1 is missing. Duplicates
        /// such as 1, 1, 2 still reach 2.
        /// </summary>
        static int GetLastUntitledNumber(ContainerItem containerItem, string untitledName, bool isPalette)
        {
            untitledName = untitledName.ToLower();
            var foundNumbers = new List<int>();
            foreach (var item in containerItem.Items)
            {
                if (((item is PaletteItem && isPalette) || ((item is ContainerItem) && !isPalette)))
                {
                    var itemName = item.Name.ToLower();
                    if (itemName.StartsWith(untitledName))
                    {
                        if (itemName.Equals(untitledName))
                        {
                            foundNumbers.Add(1);
                        }
                        else if (itemName.StartsWith(untitledName + " ") && itemName.Length > untitledName.Length + 1)
                        {
                            var numberStart = itemName.LastIndexOf(" ") + 1;
                            try
                            {
                                var foundNumber = Convert.ToInt32(itemName.Substring(numberStart, itemName.Length - numberStart));
                                foundNumbers.Add(foundNumber);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }

            if (foundNumbers.Count == 0)
                return 0;
            
            foundNumbers.Sort();
            var result = 0;
            for (var i = 0; i < foundNumbers.Count; i++)
            {
                if (foundNumbers[i] != result && foundNumbers[i] != result + 1)
                    break;
                result = foundNumbers[i];
            }
            return result;
        }

        /// <summary>
        /// Example: with base name N and siblings N and N 2 the result is N 3. With no matching
        /// sibling the result is N.
        /// </summary>
        static string GetUniqueName(bool isPalette, ContainerItem containerItem, string untitledName)
        {
            var untitledNumber = GetLastUntitledNumber(containerItem, untitledName, isPalette);
            if (untitledNumber == 0)
            {
                return untitledName;
            }
            return $"{untitledName} {untitledNumber + 1}";
        }
    }
}
