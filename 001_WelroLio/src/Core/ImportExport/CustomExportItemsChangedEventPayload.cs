/*
 * An empty payload type marked IsImmutable that carries no data.
 */
namespace WelroLio.Core.ImportExport
{
    [IsImmutable]
    public class CustomExportItemsChangedEventPayload
    {
    }
}
