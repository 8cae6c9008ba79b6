/*
 * Orders FileInfoItem lists in place, once for the sync run and once for the sync prompt. Both
 * orderings share one comparison. It ranks by next sync action group, then by a fixed rank per
 * file type, then by the file type's enum value, then by name. The prompt ordering sorts by next
 * sync action verb before applying that comparison.
 */
using System;
using WelroLio.Capsure.SyncWebService;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.Core.Sync
{
    [InjectedSingleton]
    public class FileInfoSorter : IFileInfoSorter
    {
        public void SortForSyncProcess(System.Collections.Generic.List<FileInfoItem> fileInfos)
        {
            fileInfos.Sort(GetCompareResultForSyncProcess);
        }

        /// <summary>
        /// Within one action group, Firmware (rank 2) sorts before Fandeck (rank 3). Fandeck and
        /// MeasurementScreen tie on rank 3, so their enum values decide. Two items of the same type
        /// fall back to their names.
        /// </summary>
        private static int GetCompareResultForSyncProcess(FileInfoItem fileInfoItem1, FileInfoItem fileInfoItem2)
        {
            var compareToResult = fileInfoItem1.NextSyncActionGroup.CompareTo(fileInfoItem2.NextSyncActionGroup);

            if (compareToResult != 0)
            {
                return compareToResult;
            }

            var currentFileSyncGroupNumber = GetSyncGroupNumber(fileInfoItem1.FileType);
            var otherFileSyncGroupNumber = GetSyncGroupNumber(fileInfoItem2.FileType);
            compareToResult = currentFileSyncGroupNumber.CompareTo(otherFileSyncGroupNumber);

            if (compareToResult != 0)
            {
                return compareToResult;
            }

            compareToResult = fileInfoItem1.FileType.CompareTo(fileInfoItem2.FileType);

            if (compareToResult != 0)
            {
                return compareToResult;
            }

            // string.Compare here is culture-sensitive. Items that tie on every key have no
            // defined order, because List.Sort is not stable.
            compareToResult = string.Compare(fileInfoItem1.Name, fileInfoItem2.Name);
            return compareToResult;
        }

        /// <summary>
        /// Any file type not listed here throws. List.Sort reports that as an
        /// InvalidOperationException with this exception inside it.
        /// </summary>
        private static int GetSyncGroupNumber(FileTypes fileType)
        {
            switch (fileType)
            {
                case FileTypes.Bootloader:
                    return 1;
                case FileTypes.Firmware:
                    return 2;
                case FileTypes.Fandeck:
                case FileTypes.MeasurementScreen:
                    return 3;
                case FileTypes.StartSound:
                case FileTypes.EndSound:
                case FileTypes.MulticolorSound:
                    return 4;
                case FileTypes.WelcomeScreen:
                case FileTypes.InversionMatrix:
                    return 5;
                case FileTypes.DeviceSettings:
                    return 6;
                case FileTypes.DeviceRights:
                case FileTypes.ApplicationRights:
                    // Rights files get a far-off rank, so they sort after every other type within
                    // the same action group.
                    return 99;
                default:
                    throw new ArgumentOutOfRangeException("fileType");
            }
        }

        public void SortForSyncPrompt(System.Collections.Generic.List<FileInfoItem> fileInfos)
        {
            fileInfos.Sort((fileInfoItem1, fileInfoItem2) =>
            {
                var compareToResult = fileInfoItem1.NextSyncActionVerb.CompareTo(fileInfoItem2.NextSyncActionVerb);
                if (compareToResult != 0)
                {
                    return compareToResult;
                }
                compareToResult = GetCompareResultForSyncProcess(fileInfoItem1, fileInfoItem2);
                return compareToResult;
            });
        }
    }
}
