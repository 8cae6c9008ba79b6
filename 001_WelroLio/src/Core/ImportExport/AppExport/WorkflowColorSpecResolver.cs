using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;

namespace WelroLio.Core.ImportExport.AppExport
{
    /// <summary>
    /// Finds a workflow step's lighting spec by name among the known colour specs; a name that is
    /// empty or no longer known falls back to the special spec, D50.
    /// </summary>
    [InjectedSingleton]
    public class WorkflowColorSpecResolver : IWorkflowColorSpecResolver
    {
        private readonly IColorSpecListModel _colorSpecListModel;

        public WorkflowColorSpecResolver(IColorSpecListModel colorSpecListModel)
        {
            _colorSpecListModel = colorSpecListModel;
        }

        public IColorSpec ResolveColorSpec(IPalette palette, string colorSpecName)
        {
            var colorSpec = string.IsNullOrEmpty(colorSpecName) ? null : _colorSpecListModel.FindColorSpecNamed(colorSpecName);
            return colorSpec ?? GetSpecialColorSpec();
        }

        public IColorSpec GetSpecialColorSpec()
        {
            return ColorSpecListModel.DefaultD50ColorSpec;
        }
    }
}
