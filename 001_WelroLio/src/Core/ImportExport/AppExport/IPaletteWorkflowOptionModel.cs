/*
 * A workflow option model that can also drop its color-space options.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IPaletteWorkflowOptionModel : IAppExportWorkflowOptionModel
    {
        void RemoveColorSpaceOptions();
    }
}
