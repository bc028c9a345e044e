/*
 * Publishes file-operation timing statistics as Windows performance counters in the "FileMover"
 * category. Start deletes and recreates the category, opens writable counters and zeroes them.
 * CountOp then adds one operation's timestamps, split into phase durations, rates and the idle gap
 * since the previous operation. CountOp does nothing unless Start finished successfully.
 */
using System;
using System.Diagnostics;

namespace Renbelix.Core.Health
{
	public class PerfMon : Entity
	{
		public PerfMon(Engine engine) : base(engine)
		{
			Export();
		}

    public override void Start() 
    { 
		try
		{
			// The category is deleted and recreated on every start, so its counter set always
			// matches the list below. Creating or deleting a category needs administrative rights,
			// and a failure is caught below.
			if(PerformanceCounterCategory.Exists("FileMover"))
				PerformanceCounterCategory.Delete("FileMover");
			CounterCreationDataCollection counters = new CounterCreationDataCollection();
			counters.Add(new CounterCreationData("# FileOps executed","Total number of FileOps executed",PerformanceCounterType.NumberOfItems32));
			// The AverageTimer32 counter needs its AverageBase counter added right after it, as on
			// the next line, or Windows cannot compute the average.
			counters.Add(new CounterCreationData("Average time per FileOp","Average duration per FileOp execution",PerformanceCounterType.AverageTimer32));
			counters.Add(new CounterCreationData("Average time per FileOp base","Average duration per FileOp execution base",PerformanceCounterType.AverageBase));
			counters.Add(new CounterCreationData("% time init","Percent of file op time spent initializing",PerformanceCounterType.CounterTimer));
			counters.Add(new CounterCreationData("% time request","Percent of file op time spent requesting",PerformanceCounterType.CounterTimer));
			counters.Add(new CounterCreationData("% time xfer","Percent of file op time spent transferring data",PerformanceCounterType.CounterTimer));
			counters.Add(new CounterCreationData("% time close","Percent of file op time spent closing",PerformanceCounterType.CounterTimer));
			counters.Add(new CounterCreationData("% time cleanup","Percent of file op time spent cleaning up",PerformanceCounterType.CounterTimer));
			counters.Add(new CounterCreationData("% time idle","Percent of file op time spent idle",PerformanceCounterType.CounterTimer));

			counters.Add(new CounterCreationData("files/sec","Number of files transferred per second",PerformanceCounterType.RateOfCountsPerSecond32));
			counters.Add(new CounterCreationData("bytes/sec","Effective bytes transferred per second",PerformanceCounterType.RateOfCountsPerSecond32));

			PerformanceCounterCategory.Create(
				"FileMover",
				"Performance statistics for FileMover entity",
				counters
				);
			
			totalOps = new PerformanceCounter("FileMover", "# FileOps executed", false);
			// Raw values are zeroed so each start begins counting from nothing.
			totalOps.RawValue = 0;
			avgOpTime = new PerformanceCounter("FileMover", "Average time per FileOp", false);
			avgOpTime.RawValue = 0;
			avgOpTimeBase = new PerformanceCounter("FileMover", "Average time per FileOp base", false);
			avgOpTimeBase.RawValue = 0;
			initPct = new PerformanceCounter("FileMover", "% time init", false);
			initPct.RawValue = 0;
			requestPct = new PerformanceCounter("FileMover", "% time request", false);
			requestPct.RawValue = 0;
			xferPct = new PerformanceCounter("FileMover", "% time xfer", false);
			xferPct.RawValue = 0;
			closePct = new PerformanceCounter("FileMover", "% time close", false);
			closePct.RawValue = 0;
			cleanupPct = new PerformanceCounter("FileMover", "% time cleanup", false);
			cleanupPct.RawValue = 0;
			idlePct = new PerformanceCounter("FileMover", "% time idle", false);
			idlePct.RawValue = 0;

			filesPerSec = new PerformanceCounter("FileMover", "files/sec", false);
			filesPerSec.RawValue = 0;
			bytesPerSec = new PerformanceCounter("FileMover", "bytes/sec", false);
			bytesPerSec.RawValue = 0;
		}
		catch(Exception e)
	    { Engine.SuspiciousException(e); Stop(); return; }
      base.Start();
    }
    public override void Stop() 
    { 
      base.Stop(); 
    }

    public void CountOp(long beginOp, long initialized, long streamOpen, long transferStart, long yield, long disk, long network, long bytes, long progress, long transferDone, long response, long endOp)
    {
      if (!Running) return;
      totalOps.Increment();
      // The total duration goes to the average timer, and the base gets one count, so the average
      // is the sum of durations divided by the number of operations.
      avgOpTime.IncrementBy(endOp-beginOp);
      avgOpTimeBase.Increment();

      // These five phases tile beginOp to endOp. For example, with beginOp 100, initialized 130,
      // streamOpen 180, transferDone 900, response 950 and endOp 1000, the phases are 30, 50, 720,
      // 50 and 50, which sum to 900.
      initPct.IncrementBy( initialized-beginOp );
      requestPct.IncrementBy( streamOpen-initialized );
      xferPct.IncrementBy( transferDone-streamOpen );
      closePct.IncrementBy( response-transferDone );
      cleanupPct.IncrementBy( endOp-response);
      // Idle is the gap since the previous operation ended. It is skipped for the first operation,
      // while lastEnd is still 0.
      if(lastEnd!=0) idlePct.IncrementBy( beginOp-lastEnd );
      lastEnd=endOp;
      // Both rate counters take cumulative increments, and Windows turns them into per-second
      // rates between samples.
      bytesPerSec.IncrementBy( bytes );
      filesPerSec.Increment();
    }
    public void BeginOp(long ticks) 
    {
    }

    public void EndOp(long ticks) 
    {
    }

    /// <summary>
    /// This is null when no entity named "PerfMon" is registered or it has a different type.
    /// </summary>
    public static PerfMon Local { get { return Engine.GetEngine().GetLocalEntity("PerfMon") as PerfMon; } }

    private PerformanceCounter totalOps, avgOpTime, avgOpTimeBase; 
    private PerformanceCounter initPct, requestPct, xferPct, closePct, cleanupPct, idlePct;
    private PerformanceCounter filesPerSec, bytesPerSec;
    /// <summary>
    /// This holds the end timestamp of the last counted operation, and 0 means none yet.
    /// </summary>
    private long lastEnd=0;
	}
}
