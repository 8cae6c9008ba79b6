/*
 * Declares two in-place orderings of a FileInfoItem list, one for the sync process and one for the
 * sync prompt.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoSorter
    {
        void SortForSyncProcess( List<FileInfoItem> fileInfos );
        void SortForSyncPrompt( List<FileInfoItem> fileInfos );
    }
}
