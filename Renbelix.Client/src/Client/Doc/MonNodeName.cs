/*
 * Wraps a MonNode so that it displays as the node's DisplayName and sorts with folders ahead of
 * files. Equality and hashing follow the wrapped node, so two wrappers of the same node are equal
 * and hash alike.
 */
using System;

namespace Renbelix.Client.Doc {
	/// <summary>
	/// Summary description for MonNodeName.
	/// </summary>
	public class MonNodeName : IComparable {
		MonNode node;
		public MonNodeName(MonNode node) {
			this.node = node;
		}

		public override string ToString() {
			return node.DisplayName;
		}

		public override bool Equals(object obj) {
			MonNodeName other = obj as MonNodeName;
			if(other!=null) {
				return other.node==this.node;
			} else {
				return base.Equals (obj);
			}
		}

		public override int GetHashCode() {
			return node.GetHashCode();
		}

		#region IComparable Members

		/// <summary>
		/// sorts directories before normal files, sorts versions lexicographically
		/// </summary>
		public int CompareTo(object obj) {
			if(obj is MonNodeName) {
				MonNode other = ((MonNodeName) obj).node;
				if((other is FileNode && node is FileNode) || (other is FolderNode && node is FolderNode)) {
					return node.DisplayName.CompareTo(other.DisplayName);
				} else {
					// Mixed kinds: a FolderNode on the other side sorts first (returns 1), and a
					// FileNode on the other side sorts last (returns -1). For example, a file
					// compared to a folder gives 1, and a folder compared to a file gives -1.
					if(other is FolderNode) {
						return 1;
					} else if(other is FileNode) {
						return -1;
					} else if(other is VersionNode && node is VersionNode) {
						VersionNode otherMine = (VersionNode) node;
							return otherMine.CompareTo(other);
					} else {
						return 0;
					}
				}
			}
			return 0;
		}

		#endregion
	}
}
