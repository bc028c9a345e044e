using System;
using System.IO;
using System.Text;
using System.Collections;
using Renbelix.Core;

namespace Renbelix.Util {
	[Serializable]
	public class FileSystemItem {
		public const int MaxUTF8Length = 254;
		private FPath sysPath = null;
		private FileSystemInfo sysInfo = null;
		/// <summary>
		/// True when the path exceeded the limit and the short form of the path was used instead.
		/// </summary>
		private bool over260 = false;
		
		public enum Type {
			File,
			Directory
		}

		public FileSystemItem(string path) {
			FPath fpath = FPath.For(path);
			// The item is first tried as a file; if no file exists there, it is rebuilt as a
			// directory. A path that does not exist therefore ends up as the Directory type.
			Initialize(null, fpath, Type.File);
			if (!this.IsFile()) {
				Initialize(null, fpath, Type.Directory );
			}
		}

		public FileSystemItem(FPath fpath) {
			Initialize(null, fpath, Type.File);
			if (!this.IsFile()) {
				Initialize(null, fpath, Type.Directory );
			}
		}

		public FileSystemItem(FPath path, Type type) {
			Initialize(null, path, type);
		}

		public FileSystemItem(FileInfo info) {
			Initialize(info, null, Type.File);
		}

		public FileSystemItem(DirectoryInfo info) {
			Initialize(info, null, Type.Directory);
		}

		public string FullPath {
			get {
				// Throws when the item was built from an info object whose full name was too long,
				// because sysPath stays null in that case.
				return sysPath.ToString();
			}
		}

		public bool Exists {
			get {
				return sysInfo.Exists;
			}
		}

		public FileInfo File {
			get {
				if (sysInfo is FileInfo) {
					return (FileInfo)sysInfo;
				}
				bool isOver260 = false;
				return (FileInfo)CreateInfo(this.FullPath, Type.File, out isOver260);
			}
		}

		public DirectoryInfo Directory {
			get {
				if (sysInfo is DirectoryInfo) {
					return (DirectoryInfo)sysInfo;
				}
				bool isOver260 = false;
				return (DirectoryInfo)CreateInfo(this.FullPath, Type.Directory, out isOver260);
			}
		}

		public string Name {
			get {
				return sysInfo.Name;
			}
		}

		public FPath Path {
			get {
				return this.sysPath;
			}
		}

		public void Refresh() {
			sysInfo.Refresh();
		}

		public override string ToString() {
			return String.Format( "{{{0}, {1}}}", this.sysPath, this.sysInfo );
		}

		public bool IsOver260() {
			return over260;
		}

		public static bool IsLongUnicode(string name) {
			if (name == null) return false;
			// A name counts as long at 254 UTF-8 bytes or more, not just above 254. A name of 100
			// three-byte characters is 300 bytes and counts as long.
			return MaxUTF8Length <= Encoding.UTF8.GetByteCount(name);
		}

		public static int UTF8Length(string name) {
			if (name == null) return 0;
			return Encoding.UTF8.GetByteCount(name);
		}

		public bool HasLongUnicodeName {
			get {
				if (sysInfo == null) return false;
				return IsLongUnicode(sysInfo.Name);
			}
		}

		public bool IsRootPath() {
			// The drive root includes a trailing separator, such as "C:\", so only a full path in
			// that exact form compares as the root.
			return (0 == string.Compare(this.Drive, this.FullPath, true));
		}

		public string Drive {
			get {
				// Builds a DirectoryInfo for a file item as well, so this also works on files.
				return this.Directory.Root.FullName;
			}
		}

		public FileAttributes Attributes {
			get {
				return sysInfo.Attributes;
			}
			set {
				sysInfo.Attributes = value;
			}
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the Directory
		/// bit is set in its Attributes.
		/// </summary>
		public bool IsDirectory() {
			return this.Exists && (this.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the Directory
		/// bit is clear in its Attributes; i.e. if it is a plain file.
		/// </summary>
		public bool IsFile() {
			// A path that does not exist counts as neither a file nor a directory.
			return this.Exists && !((this.Attributes & FileAttributes.Directory) == FileAttributes.Directory);
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the Hidden
		/// bit is set in its Attributes; i.e. the current user's settings
		/// prevent the file from appearing in FileExplorer.
		/// </summary>
		public bool IsHidden() {
			return this.Exists && (this.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the System
		/// bit is set in its Attributes; i.e. the file is one of the
		/// OS support files and should not be modified by the user.
		/// </summary>
		public bool IsSystem() {
			return this.Exists && (this.Attributes & FileAttributes.System) == FileAttributes.System;
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the Temporary
		/// bit is set in its Attributes; i.e. the OS offers no guarantees
		/// that the file still exists at the next shutdown.
		/// </summary>
		public bool IsTemporary() {
			return this.Exists && (this.Attributes & FileAttributes.Temporary) == FileAttributes.Temporary;
		}

		/// <summary>
		/// Returns true if this FileSystemItem exists and the Encrypted
		/// bit is set in its Attributes; i.e. only files encrypted with 
		/// NTFS's Encrypt algorithm with the same key as the current 
		/// 'session key' have this flag set.
		/// </summary>
		public bool IsEncrypted() {
			return this.Exists && (this.Attributes & FileAttributes.Encrypted) == FileAttributes.Encrypted;
		}

		public FileSystemItem[] GetDirectories(string pattern) {
			string dirSpec = this.FullPath;
			DirectoryInfo[] dirs = (pattern == null) ? this.Directory.GetDirectories() : this.Directory.GetDirectories(pattern);
			ArrayList temp = new ArrayList(dirs.Length);
			foreach (DirectoryInfo info in dirs) {
				try {
					// The child path is built from the parent's stored path plus the child's name,
					// so the parent path keeps the case it was given.
					FPath fpath = FPath.For(System.IO.Path.Combine(dirSpec, info.Name));
					temp.Add(new FileSystemItem(fpath));
				} catch (Exception e) {
					// this can happen if the directory is off limits
					Engine.BenignException(e, info.Name); 
				}
			}
			FileSystemItem[] result = new FileSystemItem[temp.Count];
			temp.CopyTo(result);
			return result;
		}

		public bool CanRead() {
			bool i = false;
			if (this.Exists && this.IsFile()) {
				try {
					// Opening with ReadWrite sharing lets the test succeed even while other
					// processes have the file open for writing. Any failure is reported as not
					// readable.
					using (this.File.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
						i = true;
					}
				} catch {
					i = false;
				}
			}
			return i;
		}

		public static FileSystemItem CorrectCase(DirectoryInfo info) {
			string str = null;
			if (info.Parent == null) {
				str = info.FullName;
			} else {
				// Walks up to the root and, at each level, takes the first match from a directory
				// search by name to get the case stored on disk. A missing directory throws
				// IndexOutOfRangeException.
				str = CorrectCase(info.Parent).GetDirectories(info.Name)[0].FullPath;
			}
			return new FileSystemItem(FPath.For(str));
		}

		#region initialize
		private void Initialize(FileSystemInfo info, FPath path, Type type) {
			if (info != null) {
				sysInfo = info;
				try {
					sysPath = FPath.For(info.FullName);
					over260 = false;
				} catch (System.IO.PathTooLongException e) {
					Engine.BenignException(e);
					over260 = true;
				}
			} else {
				sysPath = path;
				sysInfo = CreateInfo(sysPath.ToString(), type, out over260);
			}
		}

		private static FileSystemInfo CreateInfo(string path, Type type, out bool over260) {
			FileSystemInfo result = null;
			over260 = false;
			if (type == Type.File) {
				try {
					result = new FileInfo(path);
				} catch (PathTooLongException e) {
					Engine.BenignException(e, path);
					// When the path is too long the short form of the path is used; the stored
					// sysPath still keeps the long form.
					string shortPath = PathUtil.GetShortPath(path);
					result = new FileInfo(shortPath);
					over260 = true;
				}
			} else {
				try {
					result = new DirectoryInfo(path);
				} catch (PathTooLongException e) {
					Engine.BenignException(e, path);
					string shortPath = PathUtil.GetShortPath(path);
					result = new DirectoryInfo(shortPath);
					over260 = true;
				}
			}
			return result;
		}
		#endregion initialize
	}
}
