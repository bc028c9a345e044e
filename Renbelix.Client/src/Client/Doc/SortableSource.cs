/*
 * Builds the "shared by" label for a share and sorts own shares ahead of others. Read and
 * ReadWrite shares use the creator email from the share info, and other types resolve the local
 * creator ID to a name. A missing name becomes the unknown label, and shares from the current user
 * are wrapped in the "Source.CurrentUser" format. Equality and hashing use the label text.
 */
using System;

using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	[Serializable]
	public class SortableSource : IComparable
	{
		private string source;
		private bool local = false;

		public SortableSource(RenbelixNode renbelixNode, ShareNode shareNode)
		{
			string creatorEmail;

			if (shareNode.ShareType == ShareType.Read || shareNode.ShareType == ShareType.ReadWrite)
			{
				creatorEmail = shareNode.ShareInfo.CreatorEmail;
			}
			else
			{
				creatorEmail = renbelixNode.NameForUser(shareNode.ShareInfo.LocalCreatorID);
			}

			if (creatorEmail == null)
			{
				creatorEmail = Resources.GetString("Generic.Unknown");
			}

			if (shareNode.FromMe)
			{
				this.local = true;
				this.source = Resources.Format("Source.CurrentUser", creatorEmail);
			}
			else
			{
				this.source = creatorEmail;
			}
		}

		public override string ToString()
		{
			return this.source;
		}
		
		public override bool Equals(object obj)
		{
			SortableSource obj2 = obj as SortableSource;

			if (obj2 != null)
			{
				return (obj2.source == this.source);
			}
			
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.source.GetHashCode();
		}

		public static implicit operator string(SortableSource src)
		{
			return src.ToString();
		}

		public int CompareTo(object obj)
		{
			if (obj is SortableSource)
			{
				SortableSource param = obj as SortableSource;
				
				// When both are local or both are not, the label text decides the order. Otherwise
				// the local entry sorts first: returning 1 when param is local puts this after it.
				if ((param.local && this.local)
					|| (!param.local && !this.local))
				{
					return this.source.CompareTo(param.source);
				}
				else if (param.local)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}

			return 0;
		}
	}
}
