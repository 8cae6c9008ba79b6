using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.ImportExport.AppExport
{
    /// <summary>
    /// Moves the stored lists (ΔE tolerances, profile apps) between their interface and their
    /// serializable class: the same items, in a new list of the other element type.
    /// </summary>
    public static class ListExtensions
    {
        public static List<TOut> DowncastToList<TIn, TOut>(IEnumerable<TIn> items) where TOut : TIn
        {
            return items.Cast<TOut>().ToList();
        }

        public static IList<TOut> UpcastList<TIn, TOut>(IEnumerable<TIn> items) where TIn : TOut
        {
            return items.Cast<TOut>().ToList();
        }
    }
}
