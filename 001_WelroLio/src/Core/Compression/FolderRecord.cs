/*
 * Serializable tree node that names a folder and holds its child folders and files. Both lists are
 * created lazily on first access and are returned directly, so callers who edit them change the
 * record itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.Compression
{
	[Serializable]
	public class FolderRecord
	{
		private List<FolderRecord> _folders;
		private List<FileRecord> _files;

		public FolderRecord(string name) {
			Name = name;
		}
		public string Name { get; private set; }

		private List<FolderRecord> Folders
		{
			get
			{
				return _folders ?? (_folders = new List<FolderRecord>());
			}
		}

		public List<FolderRecord> GetFolders() {
			return Folders;
		}

		public void AddFolder(FolderRecord folderRecord) {
			Folders.Add(folderRecord);
		}

		public void RemoveFolderNamed(string name) {
			// Uses a case-sensitive exact match; only the first folder with this name is removed,
			// and an absent name does nothing.
			var folderToRemove = Folders.FirstOrDefault(x => x.Name == name);
			if (folderToRemove != null)
				Folders.Remove(folderToRemove);
		}

		private List<FileRecord> Files {
			get {
				return _files ?? (_files = new List<FileRecord>());
			}
		}

		public List<FileRecord> GetFiles() {
			return Files;
		}

		public void AddFile(FileRecord fileRecord) {
			Files.Add(fileRecord);
		}

		public override string ToString() {
			return Name;
		}
	}
}
