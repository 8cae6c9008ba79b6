/*
 * Looks up a palette's color spec by name, or returns a special spec.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IWorkflowColorSpecResolver
    {
        IColorSpec ResolveColorSpec(IPalette palette, string colorSpecName);
        IColorSpec GetSpecialColorSpec();
    }
}
