using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport {
   /// <summary>
   /// Loads the images for every image palette item under a root container on a background worker.
   /// Configure must be called first to set the root. PrepareForRun collects the items into a
   /// queue, and DoWork then creates each image in turn until the queue is empty or the run is
   /// cancelled.
   /// </summary>
   public class ImageLoadBackgroundWorker : BackgroundWorkerBase, IImageLoadBackgroundWorker {
      private readonly IImageUtility _imageUtility;

      private readonly IList<ImagePaletteItem> _processList;
      private ContainerItem _rootItem;

      public ImageLoadBackgroundWorker(IDelegateHelper delegateHelper, IImageUtility imageUtility) : base(delegateHelper) {
         _imageUtility = imageUtility;
         _processList = new List<ImagePaletteItem>();
      }

      /// <summary>
      /// Must be called before a run, because PrepareForRun reads _rootItem.
      /// </summary>
      public void Configure(ContainerItem rootItem) {
         _rootItem = rootItem;
      }

      protected override void PrepareForRun() {
         // Clearing first means that a rerun starts from the current tree, with no items left from
         // an earlier run.
         _processList.Clear();
         BuildProcessList(_rootItem);
      }

      /// <summary>
      /// Searches depth-first through nested containers; items that are neither image items nor
      /// containers are ignored.
      /// </summary>
      private void BuildProcessList(ContainerItem container) {
         foreach (var item in container.Items) {
            var imagePaletteItem = item as ImagePaletteItem;
            if (imagePaletteItem != null) {
               _processList.Add(imagePaletteItem);
            }
            else {
               var subContainerItem = item as ContainerItem;
               if (subContainerItem != null)
                  BuildProcessList(subContainerItem);
            }
         }
      }

      protected override void DoWork(DoWorkEventArgs e) {
         while (!IsTaskComplete()) {
            // Cancellation is checked before each image, so a cancelled run leaves the remaining
            // items in the queue without images.
            if (CheckCancellation(e))
               return;
            // Items are taken from the front, so images load in tree order.
            var imagePaletteItem = _processList[0];
            _processList.RemoveAt(0);
            imagePaletteItem.Image = _imageUtility.CreateImage(imagePaletteItem.ImagePath);
         }
      }

      private bool IsTaskComplete() {
         return _processList.Count == 0;
      }
   }
}
