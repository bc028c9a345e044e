/*
 * Supplies a version's change-type label and sorts versions by index in descending order. The
 * label is looked up under "VersionChangeType." plus the ChangeType name. The index comes from the
 * VersionNode passed to the constructor.
 */
using System;

using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	[Serializable]
	public class SortableVersion : IComparable
	{
		private string versionText;
		private int index;

		public SortableVersion(VersionNode versionNode)
		{
			this.index = 0;

			switch (versionNode.VersionInfo.ChangeType)
			{
				default:
					this.versionText = Resources.GetString("VersionChangeType." + versionNode.VersionInfo.ChangeType.ToString());
					break;
			}

			this.index = versionNode.Index;
		}

		public override string ToString()
		{
			return this.versionText;
		}

		public static implicit operator string(SortableVersion ver)
		{
			return ver.versionText;
		}

		public int CompareTo(object obj)
		{
			if (obj is SortableVersion)
			{
				SortableVersion verParam = obj as SortableVersion;
				
				// The operands are swapped to reverse the order. An index of 3 against 5 returns
				// 1, so 5 comes first.
				return verParam.index.CompareTo(this.index);
			}

			return 0;
		}

	}
}
