using System;
using System.Windows.Forms;
using System.Diagnostics;

using Renbelix.Core;
using Renbelix.Client.Forms;

namespace Renbelix.Client
{
	/// <summary>
	/// This is a loader for the Client application  
	/// that run's in the user's context. 
	/// In this class is also contained the function Main(), 
	/// which is the first Function ever to execute 
	/// in this application.
	/// 
	/// We create an Engine here, and publish our exposable entities, aka the ClientEntity.
	/// Once everything is ready to go we call RunClient on the ClientEntity and hand ourselves over
	/// </summary>
	public class ClientApp
	{
		///<summary>
		///This is the Main() function for the Client application.
		///</summary>
		///<returns>Exit code returned to the sub process which created this process.</returns>
		[STAThread]
		private static int Main(string[] args)
		{	
			using(Instance inst = new Instance("Renbelix.Client", InstanceType.AppPrimary))
			{
				// Stays empty unless another user's copy was taken over, and RunClient shows the
				// user switch dialog only when it is not empty.
				string lastUser = String.Empty;

				// Handle a secondary process
				if(inst.State == InstanceState.ExistsAppSecondary)
				{	
					// A secondary copy only forwards its arguments to the running primary and then
					// exits with 0.
					ClientEntity ne = (ClientEntity)Engine.GetProcessEntity(inst.Name, "ClientEntity");
					try
					{
						ne.ParseCommands(args);
					}
					catch(Exception e)
					{
						Engine.SystemLogEvent(EventLogEntryType.Error, e.ToString(), 0);
					}
				}
        
				// If there was another copy, try to kill it off.
				if(inst.State == InstanceState.ExistsAppPrimary)
				{
					try
					{
						ClientEntity ne = (ClientEntity)Engine.GetProcessEntity(inst.Name, "ClientEntity");

						try
						{
							// Read the other copy's user before it is told to die, so RunClient
							// can offer the user switch dialog; a failed read only leaves it
							// empty.
							lastUser = ne.LocalUser;
						}
						catch(Exception e)
						{
							Engine.SystemLogEvent(EventLogEntryType.Error, e.ToString(), 0);
						}

						ne.Die();
						// Die() only asks the other copy to close, so wait up to 60 for the
						// primary slot before going on; any failure here ends startup.
						if(!inst.BecomeAppPrimary(60)) throw new ApplicationException("BecomeAppPrimary failed");
					}
					catch(Exception e)
					{
						throw new ApplicationException("Could not assume primary status", e);
					}
				}

				// Become the primary instance
				if(inst.State == InstanceState.DidNotExist)
				{
					Engine engine = null;
          
					try
					{
						Type[] types = new Type[] { Type.GetType("Renbelix.Core.Trim.MemTrimmer, Renbelix.Core"),
                                        Type.GetType("Renbelix.Client.ServiceWatcher, Renbelix.Client"),
                                        Type.GetType("Renbelix.Client.ClientEntity, Renbelix.Client") };
						engine = new Engine(inst, types);
						engine.AutoStart = true;

						// Fetched before Startup so the commands below reach the same entity the
						// engine runs.
						ClientEntity me = (ClientEntity)engine.GetLocalEntity("ClientEntity");

						engine.Startup();
          
						// Runs before RunClient, so a "-hide" argument sets ShowMainWindow before
						// the window is created.
						me.ParseCommands(args);
	        
						me.RunClient(lastUser);
					}
					catch(Exception e)
					{
						ErrorDlg dlg = new ErrorDlg();
						dlg.ErrorMessage = Res.Resources.GetString("ClientApp.FatalErrorText");
						dlg.ErrorDetails = Res.Resources.Format("ClientApp.FatalErrorDetails", Application.ProductVersion, Environment.OSVersion, e);
						dlg.ShowDialog();

						// Engine is null when construction itself failed, so only the user sees
						// the error then.
						if(engine != null) engine.FatalException(e);
					}
				}

				return 0;
			}
		}
	}
}
