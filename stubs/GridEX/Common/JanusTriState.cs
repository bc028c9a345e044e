// Stand-in for Janus.Windows.Common's JanusTriState: a setting that is on, off or left to its
// default. The client names it only to find this assembly (ShellInstaller).
namespace Janus.Windows.Common
{
	public enum JanusTriState
	{
		Empty,
		True,
		False
	}
}
