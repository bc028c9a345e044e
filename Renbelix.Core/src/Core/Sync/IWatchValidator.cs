using System.IO;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// Decides which files and folders under a watched folder are kept in its SyncState.
	/// </summary>
	public interface IWatchValidator
	{
		bool ShouldWatch(FileInfo info);
		bool ShouldWatch(DirectoryInfo info);
	}
}
