/*
 * Tree node for one file that failed to transfer. It shows in red with a shell icon picked from
 * its name, keeps the path and last error in its property bag, and hands retries to the FileMover
 * process entity.
 */
using System.Drawing;
using Renbelix.Core;
using Renbelix.Core.Sharing;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Eventing;
using Renbelix.Util;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc {
	/// <summary>
	/// A file that failed to transfer, with its last error.
	/// </summary>
	public class ProblemFileNode : ENode {
		FPath _fPath = null;
		public ProblemFileNode(ENode parent, FPath path, string lastError) : base(parent, path.Name) {
			IconIndex = Resources.ShellImages.ForFile(this.Name);
			this["ForeColor"] = Color.Red;

			this._fPath = path;
			LastError = lastError;
		}

		public override void Update() {
			// This node holds no state to refresh, so updates go to the parent.
			Parent.Update();
		}

		public void Retry() {
			if(FPath != null) {
				// The mover is looked up on every call; when the lookup returns null, the retry is
				// silently dropped.
				FileMover mover = (FileMover) Engine.GetProcessEntity("Renbelix.Service", "FileMover");
				if(mover != null) {
					mover.RetryProblemFile(FPath);
				}
			}
		}

		public FPath FPath {
			get { return _fPath; }
			set { _fPath = value; }
		}

		public string LastError {
			get { return this["LastError"] as string; }
			set { this["LastError"] = value; }
		}
	}
}
