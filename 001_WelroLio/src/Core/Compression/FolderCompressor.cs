/*
 * Packs a directory tree into one serialized FolderRecord file and unpacks it again, either
 * directly or in the background through the Begin methods. Each Begin method stores its completion
 * callback in the delegate holder, keyed on this instance, and then runs the matching synchronous
 * method through BeginInvoke. That method fetches and fires the callback only if one was stored,
 * so direct callers get no callback. Compression builds the record tree, lets an optional
 * processor change it, then writes it out; decompression reads the tree, moves any existing
 * destination folder aside, then writes the tree to disk.
 */
using System;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Compression
{
	[Config.InjectedSingleton]
	public class FolderCompressor : IFolderCompressor {
		/// <summary>
		/// Appended directly to the destination folder path, not placed inside the folder:
		/// "C:\out\Docs" is moved to "C:\out\DocsBackup" followed by the time text from
		/// NowDirFormat.
		/// </summary>
		private const string BackupSuffix = "Backup";

		private readonly IFolderArchiveBuilder _folderArchiveBuilder;
		private readonly IBinarySerializerWrapper<FolderRecord> _binarySerializer;
		private readonly ISimpleDelegateHolder _delegateHolder;
		private readonly IDelegateHelper _delegateHelper;
		private readonly IFileUtility _fileUtility;
		private readonly IDateTimeUtility _dateTimeUtility;
		private readonly ILogger _logger;

		public FolderCompressor(IFolderArchiveBuilder folderArchiveBuilder, IBinarySerializerWrapper<FolderRecord> binarySerializer, ISimpleDelegateHolder delegateHolder, IDelegateHelper delegateHelper, IFileUtility fileUtility, IDateTimeUtility dateTimeUtility, ILogger logger) {
			_folderArchiveBuilder = folderArchiveBuilder;
			_binarySerializer = binarySerializer;
			_delegateHolder = delegateHolder;
			_delegateHelper = delegateHelper;
			_fileUtility = fileUtility;
			_dateTimeUtility = dateTimeUtility;
			_logger = logger;
		}

		public void BeginCompress(string sourcePath, string targetFilePath, IFolderArchiveProcessor folderArchiveProcessor, Action endAction, params string[] compressedFileExtensions) {
			// The callback must be stored before BeginInvoke, because Compress may run on another
			// thread and look for it right away.
			_delegateHolder.PushDelegate(this, endAction);
			_delegateHelper.BeginInvoke<string, string, IFolderArchiveProcessor, string[]>(Compress, sourcePath, targetFilePath, folderArchiveProcessor, compressedFileExtensions);
		}

		public void Compress(string sourcePath, string targetFilePath, IFolderArchiveProcessor folderArchiveProcessor, params string[] compressedFileExtensions) {
			var folder = _folderArchiveBuilder.BuildFileStructureToCompress(sourcePath, compressedFileExtensions);
			// A null processor skips this step; otherwise the processor may change the tree before
			// it is serialized.
			if (folderArchiveProcessor != null) folderArchiveProcessor.ProcessForCompress(folder);
			_binarySerializer.WriteToFile(targetFilePath, folder);
			if (_delegateHolder.HasDelegate(this))
				_delegateHolder.PopAndBeginAction(this);
		}

		public void BeginDecompress(string sourceFilePath, string targetPath, Action<bool> endAction) {
			_delegateHolder.PushDelegate(this, endAction);
			_delegateHelper.BeginInvoke(Decompress, sourceFilePath, targetPath);
		}

		public void Decompress(string sourceFilePath, string targetPath) {
			var success = true;
			try {
				var sourceFolder = _binarySerializer.ReadFromFile(sourceFilePath);
				var destFolderPath = _fileUtility.CombinePath(targetPath, sourceFolder.Name, false);
				// An existing folder with the archived root name is renamed, not overwritten. If
				// the rename throws an IOException, the error is logged, nothing is written and
				// the callback reports false.
				if (_fileUtility.DirectoryExists(destFolderPath)) {
					var backupFolderName = BackupSuffix + _dateTimeUtility.NowDirFormat;
					var backupPath = destFolderPath + backupFolderName;
					try {
						_fileUtility.MoveDirectory(destFolderPath, backupPath);
					}
					catch (System.IO.IOException ex) {
						_logger.ErrorFormat("Got an error moving target path [{0}] to backup dir [{1}]:{2}{3}", destFolderPath, backupFolderName, Environment.NewLine, ex);
						success = false;
					}
				}
				if (success)
					_folderArchiveBuilder.DecompressFileStructureToDisk(sourceFolder, targetPath);
			}
			catch {
				// Setting false before rethrowing lets the finally block report failure to the
				// callback, even though the exception still propagates to the caller.
				success = false;
				throw;
			}
			finally {
				// Runs after success, after a handled move failure and after an exception alike;
				// the callback is dispatched through BeginInvoke, not run on this thread.
				if (_delegateHolder.HasDelegate(this)) {
					var endAction = _delegateHolder.PopDelegate<Action<bool>>(this);
					_delegateHelper.BeginInvoke(endAction, success);
				}
			}
		}
	}
}
