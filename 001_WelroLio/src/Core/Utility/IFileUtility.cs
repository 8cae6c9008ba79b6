/*
 * Gathers path handling, directory listing and counting, copy, move and delete, temp paths, file
 * attributes, and byte, string and stream I/O behind one interface, so file access goes through a
 * single dependency.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WelroLio.Core.Utility
{
	/*=========================================================================*/

	public interface IFileUtility
	{
		string GetFullPath(string path);
		string GetParentName(string path);
		string GetParentFullPath(string path);
		bool ParentPathExists(string filePath);
		string GetPathRoot(string path);
		string GetDirOrFileName(string path);

		/// <summary>
		/// searchSubDirs defaults to false, and both extension filters default to null.
		/// </summary>
		IList<string> GetFullPathsOfFilesInDir(string path, bool searchSubDirs = false,
			string[] extensionsToInclude = null, string[] extensionsToExclude = null);

		/// <summary>
		/// Takes the same filter parameters and defaults as GetFullPathsOfFilesInDir, but returns
		/// an int count instead of the paths.
		/// </summary>
		int CountFilesInDir(string path, bool searchSubDirs = false,
			string[] extensionsToInclude = null, string[] extensionsToExclude = null);

		/// <summary>
		/// The extensions are a params array, so they follow the prefix and suffix as separate
		/// arguments or can be left out.
		/// </summary>
		IList<string> GetFullPathsOfFilesWithNameMask(string path, string prefix, string suffix,
			params string[] extensionsToInclude);

		string[] GetFullPathsOfDirectoriesInDir(string path);
		string GetRelativeUriPathOfFileInSubDir(string parentPath, string subPath);
		/// <summary>
		/// checkIfExists defaults to false. The bool result is the only outcome this method
		/// reports, while DeleteDirectory returns void.
		/// </summary>
		bool DeleteFile(string path, bool checkIfExists = false);
		void ReplaceFile(string sourceFilePath, string destinationFilePath);
		void MoveDirectory(string sourceDirName, string destDirName);
		void MoveFile(string sourceFilePath, string destFilePath);
		void DeleteDirectory(string path);
		string GetSpecialFolder(Environment.SpecialFolder specialFolder);
		/// <summary>
		/// Returns nothing, while EnsureDirectoryExists returns a string.
		/// </summary>
		void EnsurePathToFileExists(string path);
		string EnsureDirectoryExists(string path);
		bool DirectoryExists(string path);
		bool DirectoryIsHidden(string path);
		void HideFile(string filePath);

		void SetFileFlags(string filePath, bool isReadOnly = false,
			bool isTemporary = false, bool isHidden = false);

		bool IsFile(string path);
		bool FileExists(string path);
		/// <summary>
		/// The size comes back as a double, whereas GetFormattedByteSize in IStringUtility takes a
		/// long.
		/// </summary>
		double GetFileSize(string filePath);
		void CreateDirectory(string path);
		string CreateSubDirectory(string path, string name);
		string GetFileContentAsStringTryMultipleTimes(string filePath);
		string GetPathRelativeToApp(string path);
		string GetFileContentsAsString(string path);
		string GetFullPathOnSameDriveAsApp(string path);
		string GetFileNameWithoutExtension(string filePath);
		string GetExtension(string fileName);
		string[] GetPathParts(string path);
		void SetCurrentDirectoryToAppBase();
		string AppBaseDirectory { get; }
		/// <summary>
		/// shouldOverwrite defaults to false here, as it does for CopyDirectory.
		/// </summary>
		void CopyFile(string sourceFilePath, string destFilePath, bool shouldOverwrite = false);

		void CopyDirectory(string sourceDirectory, string targetDirectory, bool shouldOverwrite = false);
		string GetTempFolderPath();
		string GetTempFilePath(string folderPath = null, string fileExtension = null);
		string GetTempFilePathSimilarTo(string filePath);
		string CreateTempFolder(string folderExtension = null);
		DateTime GetFileModifiedDate(string filePath);
		string GetFileModifiedUtcDateString(string filePath);
		string CombinePath(string path1, string path2, bool ensureExists = false);
		/// <summary>
		/// ensureExists comes first in this overload because a params array must be the last
		/// parameter.
		/// </summary>
		string CombinePath(bool ensureExists, params string[] paths);
		bool ArePathsEqual(string path1, string path2);
		byte[] ReadBytesFromFile(string path);
		void WriteBytesToFile(byte[] bytes, string path);
		string WriteBytesToTempFile(byte[] bytes);
		void WriteStringToFile(string fileContent, string path);

		/// <summary>
		/// The returned Stream is IDisposable and the interface has no close method, so the caller
		/// disposes it. lockFile defaults to false and retriesAllowed to 0.
		/// </summary>
		Stream OpenReadStream(string filePath, bool lockFile = false,
			int retriesAllowed = 0);

		IEnumerable<string> OpenReadStreamLines(string filePath);
		/// <summary>
		/// Same ownership as OpenReadStream: the caller disposes the returned Stream.
		/// </summary>
		Stream OpenWriteFileStream(string filePath);
		string GetUnquotedFilePath(string filePath);
		string GetBackupFilePath(string filePath);
	}
}
