using System;
using Renbelix.Core;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Util;

namespace Renbelix.Core.Sharing
{
	/// <summary>
	/// Summary description for ShadowCopyManager.
	/// </summary>
	public class ShadowCopyManager : Entity
	{
		public ShadowCopyManager(Engine engine) : base(engine) {
		}


		/// <summary>
		/// True if the Shadow Copy Service (VSS) has been successfully initialized.  If this value is false, then no
		/// files on the drives passed in to the last <code>InitService()</code> call will be accessible for exclusive
		/// or backup semantics file IO.
		/// </summary>
		public bool VolumeShadowCopyServiceInUse {
			get { return isShadowCopyServiceInitialized; }
		}

		/// <summary>
		/// If this is true, the user has not attempted to leave Shadow Copies off.  If false, we will never attempt
		/// shadow copy during an upload.  Please see Renbelix.UI.UserSettings for commented details covering this value.
		/// </summary>
		public bool VolumeShadowCopyAvailable {
			// The config default is true. After a failed init this stays false until a later init
			// succeeds.
			get { 
				return
						this.Config.Get("ShadowCopyManager.UseShadowCopyIfAvailable", true) &&
						!cannotInitShadowCopy;
			}
		}

		/// <summary>
		/// Reference counted. Only the first concurrent caller initializes VSS, and the throw
		/// reports failure to that caller.
		/// </summary>
		public void BeginShadowCopyOp(string localfile) {
			lock(this) {
				refCount++;
				Tracer.FormatIf(Tracer.SHADOWCOPY, "BeginShadowCopyOp({0}) refCount={1}", localfile, refCount);

				if (refCount == 1) {
					cannotInitShadowCopy = !InitShadowCopy();
					if (cannotInitShadowCopy)
						throw new Exception("Unable to initialize shadow copy manager");
				}
			}
		}

		/// <summary>
		/// When the count reaches zero, the snapshot is released.
		/// </summary>
		public void EndShadowCopyOp(string localfile) {
			lock(this) {
				refCount--;
				Tracer.FormatIf(Tracer.SHADOWCOPY, "EndShadowCopyOp({0}) refCount={1}", localfile, refCount);

				if (refCount == 0) {
					CleanupShadowCopy();
				}
			}
		}

		/// <summary>
		/// Releases the snapshot whenever it is initialized, whatever refCount says.
		/// </summary>
		public override void Stop() {
			lock(this) {
				Tracer.FormatIf(Tracer.SHADOWCOPY, "ShadowCopyManager.Stop() - refcount={0}", refCount);
				if (isShadowCopyServiceInitialized) {
					CleanupShadowCopy();
				}
			}
			base.Stop ();
		}

		/// <summary>
		/// Initialize the shadow copy service handlers.  The current user settings will dictate the behavior.
		/// Please refer to the Renbelix.UI.UserSettings class for the key/value pairs
		/// that the system config menu affects that will govern the behavior of this class.
		/// </summary>
		/// <returns>True if the Shadow Copy Service was successfully initialized.</returns>
		private bool InitShadowCopy() {
			Tracer.TraceIf(Tracer.SHADOWCOPY, "InitShadowCopy - attempting start of Shadow Copy system");

			try {
				// Reentrant. Callers already hold this lock from BeginShadowCopyOp.
				lock(this) {
					// make sure we restart the services to ensure we're getting a fresh configuration
					if (this.Config.Get("ShadowCopyManager.RestartVSSServicesOnInit", false)) {
						Tracer.TraceIf(Tracer.SHADOWCOPY, "Restarting Shadow Copy services");
						ShadowCopyUtil.RestartServices();
						Tracer.TraceIf(Tracer.SHADOWCOPY, "Volume Shadow services restarted.");
					}

					Tracer.TraceIf(Tracer.SHADOWCOPY, "Calling InitShadow()");
					ShadowCopyUtil.InitShadow();

					Tracer.TraceIf(Tracer.SHADOWCOPY, "Adding known volumes to Shadow Copy...");
					BackupCriteriaItemName [] drives = BackupCriteria.Instance.GetLegalDrives();
					// Each volume's failure is reported and skipped, so one bad drive does not
					// stop the others from being added.
					foreach(BackupCriteriaItemName drive in drives) {
						string path = drive.Name;
						try {
							Tracer.FormatIf(Tracer.SHADOWCOPY, "Adding volume '{0}' to shadow copy", path);
							ShadowCopyUtil.AddVolumeToShadow(path);
						}
						catch(Exception ex) {
							Tracer.TraceIf(Tracer.SHADOWCOPY, "Exception calling AddVolumeToShadow(" + path + ")");
							Tracer.TraceIf(Tracer.SHADOWCOPY, ex);
							Core.Engine.GetEngine().UnexpectedException(ex);
						}
					}

					Tracer.TraceIf(Tracer.SHADOWCOPY, "FINISHED adding known volumes.  Calling PrepareForFileOps().");
					ShadowCopyUtil.PrepareForFileOps();

					// Set only after PrepareForFileOps returns. Any earlier exception leaves it
					// false, and normal uploads are used.
					this.isShadowCopyServiceInitialized = true;

					Tracer.TraceIf(Tracer.SHADOWCOPY, "InitShadowCopy - Initialization complete, isShadowCopyServiceInitialized == true.");
				} // lock
			}
			catch(Exception ex) {
				Tracer.TraceIf(Tracer.SHADOWCOPY, "InitShadowCopy - Unexpected exception while initializing shadow copy system.  Reverting to normal file upload semantics.");
				Core.Engine.GetEngine().UnexpectedException(ex);
			}

			return isShadowCopyServiceInitialized;
		}

		/// <summary>
		/// Call this once the synchronization is complete and the shadow copy is no longer necessary.  This will release our snapshot
		/// down in native code.
		/// </summary>
		private void CleanupShadowCopy() {
			Tracer.TraceIf(Tracer.SHADOWCOPY, "CleanupShadowCopy - Calling ReleaseShadow()");
			lock(this) {
				try {
					//Synchronization cleanup
					ShadowCopyUtil.ReleaseShadow();
				}
				catch(Exception ex) {
					Core.Engine.GetEngine().UnexpectedException(ex);
				}
				// Cleared even when ReleaseShadow threw, so the next Begin always reinitializes.
				this.isShadowCopyServiceInitialized = false;

				// after release shadow is called, every subsequent init and release shadow call
				// exasberates service instability.  We should really only call
				// restart on stop.
				if (this.Config.Get("ShadowCopyManager.RestartVSSServicesOnExit", false)) {
					Tracer.TraceIf(Tracer.SHADOWCOPY, "Restarting Volume Shadow services.");
					ShadowCopyUtil.RestartServices();
					Tracer.TraceIf(Tracer.SHADOWCOPY, "Volume Shadow services restarted.");
				}
			}
		}

		/// <summary>
		/// True if the Shadow Copy Service (VSS) has been successfully initialized.  If this value is false, then no
		/// files on the drives passed in to the last <code>InitService()</code> call will be accessible for exclusive
		/// or backup semantics file IO.
		/// </summary>
		private bool isShadowCopyServiceInitialized = false;

		/// <summary>
		/// This will be set to true if it is detected that the ShadowCopyManager cannot initialize itself.
		/// </summary>
		private bool cannotInitShadowCopy = false;

		/// <summary>
		/// Read and changed only under lock(this).
		/// </summary>
		int refCount = 0;

	}
}
