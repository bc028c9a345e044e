namespace Renbelix.Core
{
	/// <summary>
	/// How grave a reported exception is; Engine.ReportException picks the logs it goes to and
	/// Tracer the marker it is traced with.
	/// </summary>
	public enum ExceptionSeverity
	{
		Benign,
		Suspicious,
		Warning,
		Unexpected,
		Fatal
	}
}
