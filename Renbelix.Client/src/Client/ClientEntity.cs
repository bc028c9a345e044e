/*
 * Owns the client UI of the process. It exports itself to the engine, records the local user name
 * and, in RunClient, builds the main window (shown or kept hidden) and runs the message loop until
 * it exits. Command-line arguments arrive through ParseCommands, from Main or from another
 * process; any that come before the window exists are stored and replayed once RunClient has
 * created it. Show moves form display onto the main window's thread, and Stop ends the message
 * loop.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;

using Renbelix.Core;
using Janus.Windows.GridEX;
using Janus.Windows.Common;

using Renbelix.Client.Forms;
using Renbelix.Core.Health;

namespace Renbelix.Client
{
	public class ClientEntity : Entity
	{
		private MainWindow   main;
		private bool         showMain;

		string               userName;

		public ClientEntity(Engine engine)
			: base(engine)
		{
			this.Export();
			
			userName = Environment.UserName;
			engine.Error += new EventHandler(engine_Error);
		}

		/// <summary>
		/// Holds arguments received while no main window exists; RunClient hands them to
		/// PleaseExecute once and then clears them.
		/// </summary>
		string[] parseArgs = null;

		public MainWindow MainForm
		{
			get { return main; }
			set { main = value;	}
		}

		public bool ShowMainWindow
		{
			get { return showMain; }
			set { showMain = value; }
		}

		public string LocalUser
		{
			get { return userName; }
		}

		public bool HideUserSwitch
		{
			get { return Config.GetReg("HideUserSwitch", false); }
			set { Config.SetReg("HideUserSwitch", value); }
		}

		public void RunClient(string otherUser)
		{
			try
			{
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

				this.MainForm = new MainWindow();
				this.MainForm.Load += new EventHandler(MainForm_Load);

				if(this.ShowMainWindow)
				{
					this.MainForm.Show();
				}
				else
				{
					// To stay hidden the form is shown invisibly and hidden at once, so it gets
					// its handle and Invoke from other threads works; the taskbar and opacity
					// settings are put back, the taskbar one before the hide, as Mono shows a
					// hidden form again when it changes.
					MainForm.Opacity = 0;
					MainForm.ShowInTaskbar = false;
					MainForm.Show();
					MainForm.ShowInTaskbar = true;
					MainForm.Hide();

					MainForm.Opacity = 1;
					MainForm.AllowTransparency = false;
				}
        
				// otherUser is non-empty only when Main replaced an earlier primary instance and
				// read its user; the dialog appears unless the HideUserSwitch setting is true.
				if(otherUser != String.Empty && !HideUserSwitch)
				{
					AnotherUserDlg dlg = new AnotherUserDlg(this, otherUser);
					dlg.Show();
				}

				if(parseArgs != null)
				{
					MainForm.PleaseExecute(parseArgs);
					parseArgs = null;
				}

				// Run with no form blocks until Application.Exit, which Stop calls; only after
				// that is the engine shut down.
				Application.Run();
				this.Engine.Shutdown("Application.Run() exit (most likely due to user-initiated exit.)");
			}
			catch(Exception e)
			{
				ErrorDlg dlg = new ErrorDlg();
				dlg.ErrorMessage = Res.Resources.GetString("ClientApp.FatalErrorText");
				dlg.ErrorDetails = Res.Resources.Format("ClientApp.FatalErrorDetails", Application.ProductVersion, Environment.OSVersion, e);
				dlg.ShowDialog();

				this.Engine.FatalException(e);
			}
		}

		public void Die()
		{
			if(this.MainForm != null)
				this.MainForm.Die();
		}

		public void ParseCommands(string []args)
		{
			// With no arguments before the window exists, the call only asks RunClient for a
			// visible window; afterwards it brings the main view forward.
			if(args.Length == 0)
			{
				if(this.MainForm == null)
				{
					this.ShowMainWindow = true;
					return;
				}

				this.MainForm.ViewShowMain();
				return;
			}

			switch(args[0])
			{
				case "-hide":
				{
					this.ShowMainWindow = false;
					
					// Even with -hide, the very first run shows the window. For example, on the
					// first launch with -hide the flag is false, so it is set and the window is
					// shown; later -hide launches stay hidden.
					if(!Config.Get("Client.ShownOnce", false))
					{
						Config.Set("Client.ShownOnce", true);
						this.ShowMainWindow = true;
					}

					break;
				}
			}

			if(main == null)
			{
				parseArgs = args;
				return;
			}

			this.MainForm.PleaseExecute(args);
		}

		delegate void ShowDelegate(Form form);

		public static void ShowForm(Form form)
		{
			Entity entity = Engine.GetEngine().GetLocalEntity("ClientEntity");
			if(entity != null) ((ClientEntity)entity).Show(form);
		}

		public void Show(Form form)
		{
			// Calls from other threads are re-entered on the main window's thread; before the
			// window exists, the form is shown on the calling thread.
			if(main != null && main.InvokeRequired)
			{
				main.Invoke(new ShowDelegate(this.Show), new object[] { form });
				return;
			}

			form.Show();
			form.Activate();
		}

		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			this.Engine.UnexpectedException(e.Exception);
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
		}

		#region Entity Start / Stop

		public override void Start()
		{
			base.Start();
		}

		public override void Stop()
		{
			base.Stop();
			Application.Exit();
		}
		#endregion

		/// <summary>
		/// Copies the engine's last exception text to the service process's HealthReporter when
		/// that entity can be reached.
		/// </summary>
		private void engine_Error(object sender, System.EventArgs args)
		{
			HealthReporter hr = (HealthReporter)Engine.GetProcessEntity("Renbelix.Service", "HealthReporter");
			if(hr != null)
			{				
				Exception e = Engine.LastException;
				if(e != null) hr.LastRemoteError = e.ToString();
			}
		}
	}
}
