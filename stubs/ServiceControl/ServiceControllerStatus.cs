// Stand-in for System.ServiceProcess.ServiceControllerStatus: the states the starter and the
// client name, numbered as Windows numbers them.
namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending,
		StopPending,
		Running,
		Continuing,
		PausePending,
		Paused
	}
}
