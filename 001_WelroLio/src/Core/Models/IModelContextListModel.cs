/*
 * Declares the list of model contexts, with lookup by name, the primary context, and a check for
 * whether any context has a given palette selected.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IModelContextListModel
    {
        IList<IModelContext> ModelContexts { get; }
        IModelContext GetModelContext(string name);
        IModelContext PrimaryContext { get; }
        bool HasModelContextWithSelectedPalette( IPalette palette );
    }
}
