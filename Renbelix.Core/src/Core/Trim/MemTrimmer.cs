using System;
using System.Threading;

namespace Renbelix.Core.Trim
{
	/// <summary>
	/// Keeps the process small: while it runs, it collects garbage on a timer so that memory left
	/// behind by bursts of work is given back.
	/// </summary>
	public class MemTrimmer : Entity
	{
		private Timer timer;

		public MemTrimmer(Engine engine)
			: base(engine)
		{
			timer = new Timer(new TimerCallback(Trim), null, Timeout.Infinite, Timeout.Infinite);
		}

		public override void Start()
		{
			base.Start();
			timer.Change(Period, Period);
		}

		public override void Stop()
		{
			timer.Change(Timeout.Infinite, Timeout.Infinite);
			base.Stop();
		}

		private void Trim(object dummy)
		{
			long before = GC.GetTotalMemory(false);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Tracer.FormatIf(Tracer.MEMORY, "MemTrimmer: {0} bytes in use, {1} before", GC.GetTotalMemory(false), before);
		}

		#region Properties
		public int Period
		{
			get { return Config.Get("MemTrimmer.Period", 60000); }
		}
		#endregion
	}
}
