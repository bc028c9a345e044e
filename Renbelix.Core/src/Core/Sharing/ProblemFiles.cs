using System;
using System.Collections;
using System.Collections.Specialized;

using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sharing
{
	/// <summary>
	/// This class holds a list of files that are considered "problem files" as a part of the current
	/// sync operation.  This includes files that are locked by another process or programs that
	/// renbelix does not have a handle to rename.  These files will be extracted from the List
	/// of files to be uploaded in this sync operation and enumerate them to the user to be addressed
	/// later.  Please see class Slurpee method FilesRemaining() for usage of this class.
	/// </summary>
	public class ProblemFiles : Entity
	{
		/// <summary>
		/// Holds the list of problem files, key-ed by the relative path map into the sharing monitor.
		/// </summary>
		private HybridDictionary problemFiles = null;

		/// <summary>
		/// Export makes this entity available through the engine.
		/// </summary>
		public ProblemFiles(Engine engine) : base(engine) {
			problemFiles = new HybridDictionary(10);
			Export();
		}

		/// <summary>
		/// Keyed by the FPath of the local file. A duplicate path keeps the first FileOp and
		/// ignores the new one.
		/// </summary>
		public void Add(FileOp op) {
			FPath fpath;
			bool needToAdd;
			lock(problemFiles) {
				fpath = FPath.For(op.LocalFile);
				needToAdd = !problemFiles.Contains(fpath);
				Tracer.FormatIf(!needToAdd && Tracer.PROBLEM_FILES, "Adding file '{0}' to problem files list", fpath.ToString());
				if (needToAdd)
					problemFiles.Add(fpath, op);
			}
		}

		/// <summary>
		/// Returns null for a path that is not listed. Removing an absent key does nothing.
		/// </summary>
		public FileOp Remove(FPath path) {
			FileOp op;
			lock(problemFiles) {
				op = (FileOp) problemFiles[path];
				problemFiles.Remove(path);
				Tracer.FormatIf((op != null) && Tracer.PROBLEM_FILES, "file '{0}' removed from problem files list.", path.ToString());
				return op;
			}
		}

		public FileOp Remove(FileOp op) {
			return Remove(FPath.For(op.LocalFile));
		}

		public bool IsProblemFile(FPath path) {
			lock(problemFiles) {
				return problemFiles.Contains(path);
			}
		}

		/// <summary>
		/// Copies under the lock so callers can iterate while others add or remove. Null keys are
		/// skipped.
		/// </summary>
		public ArrayList GetProblemFilePaths() {
			lock(problemFiles) {
				ArrayList copy = new ArrayList(problemFiles.Count);
				foreach(FPath path in (ICollection)problemFiles.Keys) {
					if (path != null) {
						copy.Add(path);
					}
				}
				return copy;
			}
		}

		/// <summary>
		/// Same copying rule as above, for the FileOp values.
		/// </summary>
		public ArrayList GetProblemFileOps() {
			lock(problemFiles) {
				ArrayList copy = new ArrayList(problemFiles.Count);
				foreach(FileOp op in problemFiles.Values) {
					if (op != null)
						copy.Add(op);
				}
				return copy;
			}
		}

		public void Clear() {
			lock(problemFiles) {
				if (problemFiles.Count > 0)
					Tracer.FormatIf(Tracer.PROBLEM_FILES, "ProblemFiles.Clear() - list cleared of {0} items.", problemFiles.Count);
				problemFiles.Clear();
			}
		}

		public int NumFiles {
			get {
				int count;
				lock(problemFiles) {
					count =  problemFiles.Count;
				}
				return count;
			}
		}
	}
}
