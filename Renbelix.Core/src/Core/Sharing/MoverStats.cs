/*
 * Times one transfer operation in QueryPerformanceCounter ticks, kept in a dictionary keyed by
 * stage name. Point stages overwrite their key with the current tick, while Begin/End pairs add
 * elapsed ticks to a total key, so repeated pairs sum. BeginOp and EndOp also notify
 * PerfMon.Local, and Report hands the twelve totals to CountOp.
 */
using System;
using Renbelix.Win32;
using Renbelix.Util.Statistics;
using Renbelix.Core.Health;

using Renbelix.Protocol;

namespace Renbelix.Core.Sharing {
	/// <summary>
	/// Summary description for MoverStats.
	/// </summary>
	public class MoverStats {
		LongDictionary stats;
		/// <summary>
		/// Stage order as passed to CountOp and written to CSV; the Create stamp and Begin* start
		/// keys are not included.
		/// </summary>
		string[] cols = new string[] {"BeginOp",
										  "Initialized",
										  "StreamOpen",
										  "TransferStart",
										  "Yield",
										  "Disk",
										  "Network",
										  "Bytes",
										  "Progress",
										  "TransferDone",
										  "Response",
										  "EndOp"};
		public MoverStats() {
			stats = new LongDictionary();
			stats["Create"] = Ticks;
		}

		public void Report() {
			try {
				PerfMon.Local.CountOp(
					stats["BeginOp"],
					stats["Initialized"],
					stats["StreamOpen"],
					stats["TransferStart"],
					stats["Yield"],
					stats["Disk"],
					stats["Network"],
					stats["Bytes"],
					stats["Progress"],
					stats["TransferDone"],
					stats["Response"],
					stats["EndOp"]
				);
			}
			catch(Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
			}
		}

		public void BeginOp() {
			stats["BeginOp"] = Ticks;
			PerfMon.Local.BeginOp(stats["BeginOp"]);
		}
		public void Initialized() {
			stats["Initialized"] = Ticks;
		}
		public void StreamOpen() {
			stats["StreamOpen"] = Ticks;
		}
		public void TransferStart() {
			stats["TransferStart"] = Ticks;
		}
		// Yield - the time thread is giving up running to allow response off network
		public void BeginYield() {
			stats["BeginYield"] = Ticks;
		}
		public void EndYield() {
			// For example, BeginYield at 1000 and EndYield at 1400 add 400, and a later 200-tick
			// pair makes 600; a second BeginYield before EndYield overwrites the start.
			stats["Yield"] += (Ticks - stats["BeginYield"]);
		}
		// disk data from disk into memory stream
		public void BeginDisk() {
			stats["BeginDisk"] = Ticks;
		}
		public void EndDisk() {
			stats["Disk"] += (Ticks - stats["BeginDisk"]);
		}
		public void BeginNetwork() {
			stats["BeginNetwork"] = Ticks;
		}
		public void EndNetwork() {
			stats["Network"] += (Ticks - stats["BeginNetwork"]);
		}
		public void Bytes(long size) {
			stats["Bytes"] += size;
		}
		public void BeginProgress() {
			stats["BeginProgress"] = Ticks;
		}
		public void EndProgress() {
			stats["Progress"] += (Ticks - stats["BeginProgress"]);
		}
		public void TransferDone() {
			stats["TransferDone"] = Ticks;
		}
		public void Response() {
			stats["Response"] = Ticks;
		}
		public void EndOp() {
			stats["EndOp"] = Ticks;
			PerfMon.Local.EndOp(stats["EndOp"]);
		}
		/// <summary>
		/// Raw counter units, not milliseconds; their length depends on the counter frequency,
		/// which is not read here.
		/// </summary>
		private long Ticks {
			get {
				long ticks=0;
				Kernel32.QueryPerformanceCounter(ref ticks);
				return ticks;
			}
		}
		/// <summary>
		/// Values follow cols order, matching the header from GetCsvTitleLine.
		/// </summary>
		private string GetCsvReportLine() {
			string[] vals = new string[this.cols.Length];
			for(int i=0; i<vals.Length; i++)
				vals[i] = stats[this.cols[i]].ToString();
			return String.Join(",", vals);
		}
		private string GetCsvTitleLine() {
			return String.Join(",", cols);
		}
	}
}
