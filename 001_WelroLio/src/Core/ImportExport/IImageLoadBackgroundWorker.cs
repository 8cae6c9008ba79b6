/*
 * A background worker that is configured with a root container item.
 */
using WelroLio.Core.ItemObjects;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.ImportExport
{
    public interface IImageLoadBackgroundWorker : IBackgroundWorkerBase
    {
        void Configure(ContainerItem rootItem);
    }
}
