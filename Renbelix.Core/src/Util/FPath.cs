/*
 * Interns file-system paths as a tree of nodes, so that lookups of the same path that differ only
 * in letter case share one live instance, compared by reference. For splits a path on either
 * separator and walks down from a hidden root, with GetChild finding or creating each part.
 * Parents hold children through weak references, and each node's finalizer asks its parent to drop
 * the dead entry. Serialization keeps only the full path and resolves it again through For, so
 * restored paths rejoin the same tree.
 */
namespace Renbelix.Util
{
	using System;
	using System.Security;
	using System.IO;
	using System.Collections.Specialized;
	using System.Runtime.Serialization;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;
	
	using Renbelix.Core;
	
	[Serializable]
	public class FPath : ISerializable
	{
		/// <summary>
		/// Empty path with no parent, so its FullPath is empty; For returns it for null or empty
		/// input.
		/// </summary>
		public static FPath Null = new FPath(string.Empty, null, false);

		private string _name;
		private FPath _parent;
		private bool _isFolder = false;
		private HybridDictionary children = null;
		
		/// <summary>
		/// int.MaxValue marks the key as not yet computed.
		/// </summary>
		private int _key = int.MaxValue;

		/// <summary>
		/// Hidden top node whose children are the first parts of paths; it never appears in
		/// FullPath.
		/// </summary>
		private static FPath Root = new FPath("FPathRoot", null, true);

		protected FPath(string name, FPath parent, bool isFolder)
		{	
			_name = name;
			_parent = parent;
			_isFolder = isFolder; 
		}

		/// <summary>
		/// Lets the parent remove the dead weak entry stored under this node's lowercased-name
		/// hash.
		/// </summary>
		~FPath()		
		{
			if (Parent != null)
			{
				Parent.FinalizingChild(Name.ToLower().GetHashCode());
			}
		}
		
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetType(typeof (FPathSerializationHelper));
			info.AddValue("FullPath", this.FullPath);
		}
		
		/// <summary>
		/// Reference equality is enough because For hands out one instance per path while it lives.
		/// </summary>
		public override bool Equals(object obj)
		{
			return object.ReferenceEquals(obj, this);
		}
		
		public override string ToString()
		{
			return this.FullPath;
		}
		
		public override int GetHashCode()
		{
			return Name.ToLower().GetHashCode();
		}
		
		public string Name
		{
			get { return _name; }
		}
		
		public FPath Parent
		{
			get { return _parent; }
		}
		
		public bool IsFolder
		{
			get { return _isFolder; }
			set { _isFolder = value; }
		}
		
		public string FullPath
		{
			get
			{
				if (this.Parent == null)
				{
					return string.Empty;
				}
				
				// A top-level part gets a trailing separator, for example "C:" becomes "C:\" on
				// Windows, so Path.Combine below yields "C:\dir" rather than "C:dir".
				if (this.Parent == Root)
				{
					// On Unix the empty part before the first '/' of a rooted path gives the "\"
					// child, which stands for the root "/" there.
					if (this.Name == "\\" && Path.DirectorySeparatorChar == '/')
						return "/";
					return this.Name + Path.DirectorySeparatorChar;
				}
				
				return Path.Combine(this.Parent.FullPath, this.Name);
			}
		}
		
		/// <summary>
		/// Lazily caches the hash of the lowercased full path.
		/// </summary>
		public int Key
		{
			get
			{
				if (_key == int.MaxValue)
					_key = FullPath.ToLower().GetHashCode();

				return _key;
			}
		}
		
		public static FPath For(string path)
		{
			return For(path, false);
		}

		public static FPath For(string path, bool correctPath)
		{
			if (path == null || path.Length == 0)
				return FPath.Null;
			
			FPath result = Root;
			
			// Empty parts are skipped except the leading one of a rooted path: on Unix "/usr/x"
			// gives "", "usr", "x", and the "" becomes the "\" child whose FullPath is "/".
			string[] parts = path.Split('\\', '/');
			foreach (string part in parts)
				if (part.Length > 0)
				{
					result = result.GetChild(part, correctPath);
				}
				else if (result == Root)
				{
					result = result.GetChild("\\", correctPath);
				}

			return result == Root ? FPath.Null : result;
		}
		
		/// <summary>
		/// Walks up from child comparing full paths, so a path counts as its own ancestor.
		/// </summary>
		public bool IsAncestorOf(FPath child)
		{
			if (child == null || child == Root)
				return false;
			
			if (child.FullPath == this.FullPath)
				return true;

			return IsAncestorOf(child.Parent);
		}
		
		/// <summary>
		/// For this C:\a and child C:\a\b\c the recursion returns "/b" for C:\a\b, then "/b/c"; it
		/// throws for the path itself or a non-descendant.
		/// </summary>
		public string GetRelpath(FPath child)
		{
			if (!IsAncestorOf(child) || child.FullPath == this.FullPath)
				throw new ArgumentException(string.Format("Not an ancestor of given path; This path={0}, Child path={1} ", this.FullPath, child.FullPath), "child");

			if (child.Parent.FullPath == this.FullPath)
				return "/" + child.Name;

			return string.Format("{0}/{1}", this.GetRelpath(child.Parent), child.Name);
		}
		
		/// <summary>
		/// Leading separators are stripped so that Path.Combine does not discard this path.
		/// </summary>
		public FPath ForRelpath(string relpath)
		{
			if (relpath == null || relpath.Length == 0)
				return this;
			
			if (relpath[0] == '/' || relpath[0] == '\\')
				return ForRelpath(relpath.Substring(1));
			
			return FPath.For(Path.Combine(this.FullPath, relpath));
		}

		/// <summary>
		/// Cached children are keyed by the hash of the lowercased name and reused while still
		/// alive.
		/// </summary>
		private FPath GetChild(string name, bool correct)
		{
			string lowered = name.ToLower();
			int lowered_code = lowered.GetHashCode();
			FPath result;
			
			if (null == children)
			{
				children = new HybridDictionary(1);
			}
			else
			{
				lock (children)
				{
					WeakReference weak_result = (WeakReference) children[lowered_code];
					result = weak_result == null ? null : (FPath) weak_result.Target;
					if (result != null)
					{
						if (result.Name != name && lowered != name)
							result._name = name;

						return result;
					}
				}
			}

			string real_name = name;
			// Without correction a new child is a file until it gets children of its own.
			bool real_isfolder = correct;

			// Asks the file system for the name's real spelling and whether it is a folder,
			// skipping the root and the Unix "/" node together with its direct children.
			if (correct && this != Root &&
				this.Name != "\\" && this.Parent.Name != "\\")
			{
				try
				{
					string fullpath = this.FullPath;

					DirectoryInfo self = new DirectoryInfo(fullpath);

					if (self.Exists)
					{
						FileSystemInfo[] infos = self.GetFileSystemInfos(name);

						if (infos.Length > 0)
						{
							FileSystemInfo info = infos[0];
			
							real_name = info.Name;
							real_isfolder = info is DirectoryInfo;
						}
						else
						{
							real_isfolder = false;
						}
					}
				}
				catch (Exception e)
				{
					Engine.SuspiciousException(e, this.FullPath);
					
					if (e is ArgumentException && e.Message.StartsWith("The UNC path should be of the form"))
						throw e as ArgumentException;
				}
			}
			
			result = new FPath(real_name, this, real_isfolder);

			lock (children)
			{
				children[result.GetHashCode()] = new WeakReference(result);
				// Any node that gains a child is marked as a folder.
				IsFolder = true;
			}
				
			return result;
		}

		private void FinalizingChild(int code)
		{
			lock (this.children)
			{
				// Removes the entry only while it still refers to a collected path, so an
				// entry for a newer instance under the same code is kept.
				WeakReference weak = (WeakReference) this.children[code];
				if (weak != null && !weak.IsAlive)
					this.children.Remove(code);
			}
		}
	}

	[Serializable]
	internal sealed class FPathSerializationHelper : IObjectReference, ISerializable
	{
		private string fullPath;
		
		public FPathSerializationHelper(SerializationInfo info, StreamingContext context)
		{
			fullPath = info.GetString("FullPath");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}
		
		/// <summary>
		/// Returns the interned instance in place of this helper.
		/// </summary>
		public object GetRealObject(StreamingContext context)
		{
			return FPath.For(fullPath);
		}

	}
}
