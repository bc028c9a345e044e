// Stand-in for System.ServiceProcess.TimeoutException: what ServiceController.WaitForStatus
// throws when the service does not reach the status in time.
namespace System.ServiceProcess
{
	public class TimeoutException : SystemException
	{
		public TimeoutException(string message) : base(message)
		{
		}
	}
}
