/*
 * Runs the client's main window, builds the root node tree on first load and keeps the caption,
 * tray icon, menus and upgrade prompt in step with property changes from the root, service,
 * discovery and Renbelix nodes. Menu clicks are routed by item category, and command strings from
 * the root node by name prefix, to the On*Command handlers; any command those do not claim goes to
 * the navigator's current panel. Command-line requests from PleaseExecute are parked in the
 * please* fields and carried out by DoCheckPleaseRun once a backups node and a panel exist.
 * Handlers that may be called off the UI thread re-post themselves with Invoke or BeginInvoke
 * before touching any control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Security.Principal;

using DevComponents.DotNetBar;

using Microsoft.Win32;

using Renbelix;
using Renbelix.Client.Doc;
using Renbelix.Client.Forms;
using Renbelix.Client.Util;
using Renbelix.Client.View;
using Renbelix.Controls;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Core.Server;
using Renbelix.Core.Sync;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;
using Renbelix.Win32;

using Coalescer = Renbelix.Core.Invoker.Coalescer;
using V = Renbelix.Core.Invoker.V;
using S = Renbelix.Core.Invoker.S;
using B = Renbelix.Core.Invoker.B;

namespace Renbelix.Client
{
	public class MainWindow : BaseForm
	{
		/// <summary>
		/// Null until the first OnLoad builds it; OnLoad uses that null to run its setup only once,
		/// and DoCheckPleaseRun uses it to wait.
		/// </summary>
		private RootNode root;
		/// <summary>
		/// Created in the constructor so it exists before any service state arrives; SetState
		/// attaches it to the service's EventServer while the service runs and detaches it
		/// otherwise.
		/// </summary>
		private TraceWnd traceWnd;

		/// <summary>
		/// Created once in OnLoad; it is shown or the docked status bar is, never both, and
		/// ShowFloater persists which of the two is in use.
		/// </summary>
		private Floater floater;
		private View.RenbelixStatus renbelixStatus;
		/// <summary>
		/// Built lazily by DoRegistration and reused while open; registerDlg_Closed disposes it and
		/// clears the field so the next registration gets a fresh dialog.
		/// </summary>
		private RegisterDlg registerDlg;
		/// <summary>
		/// Built on the first "backupRecommended" command and kept, so later openings reuse it
		/// after Init refreshes its content.
		/// </summary>
		private DefaultBackupDlg defaultBackupDlg;
		/// <summary>
		/// The window text as set by InitializeComponent; UpdateCaption always rebuilds the caption
		/// from this prefix rather than from the current Text, so suffixes never pile up.
		/// </summary>
		private string captionPrefix;

		private DevComponents.DotNetBar.DotNetBarManager barManager;
		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;

		private DevComponents.DotNetBar.ButtonItem commonCreateBackup;
		private DevComponents.DotNetBar.ButtonItem commonCreateShare;
		private DevComponents.DotNetBar.ButtonItem commonRestore;
		private Navigator navigator;
		private FolderBrowserDialog folderBrowserDialog;
		private NotifyIconEx notifyIcon;

		/// <summary>
		/// Pending command-line requests set by PleaseExecute; each holds a path and is cleared
		/// once DoCheckPleaseRun acts on it.
		/// </summary>
		private string pleaseBackup = null;
		/// <summary>
		/// When true the pending backup is created directly under a name from
		/// MakeSimpleDisplayNameForPath, with no CreateBackupForm shown.
		/// </summary>
		private bool pleaseBackupSilent = false;
		private string pleaseInspect = null;
		private string pleaseShare = null;

		/// <summary>
		/// Cached the first time the status title changes, so later title updates skip the bar
		/// lookup.
		/// </summary>
		private DevComponents.DotNetBar.Bar statusTitleBar = null;
		/// <summary>
		/// Created on the first CheckPleaseRun call and reused for every later one.
		/// </summary>
		private Coalescer checkPleaseCoalescer = null;
		/// <summary>
		/// Non-null only while the upgrade dialog is open; UpdateContext checks it so a second
		/// dialog is not opened while the first is still showing.
		/// </summary>
		private FortyUpgradeDlg upgradeDialog = null;

		/// <summary>
		///		Required designer variable.
		/// </summary>
		private IContainer components = null;

		public MainWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must come after InitializeComponent, which is where Text is loaded from resources.
			captionPrefix = Text;
			Icon = Resources.GetIcon("Genie.ico");

			// Ten frames run 0 to 5 and back through 4 to 1, so the looping tray animation swings
			// back and forth instead of jumping from the last frame to the first.
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame0.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame1.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame2.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame3.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame4.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame5.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame4.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame3.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame2.ico"));
			notifyIcon.animationIcons.Add(Resources.GetIcon("Animation.Frame1.ico"));
			// Root is still null here, so this sets the dark icon and the "Unknown" service tip
			// until OnLoad supplies real state.
			UpdateNotifyIcon();
			notifyIcon.Visible = true;

			// Make this now, so that events will show
			traceWnd = new TraceWnd();
		}

		public override void OnMouseGoBack()
		{
			navigator.GoBack();
		}

		public override void OnMouseGoForward()
		{
			navigator.GoForward();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// the visible flag doesn't appear to be reset on window closing
                notifyIcon.Visible = false;

				if (components != null)
					components.Dispose();
			}
			
			// Call to base must occur after our cleanup
			base.Dispose(disposing);
		}

		/// <summary>
		/// When shuttingDown is set, closing the window runs the full fileExit path (detach,
		/// dispose the trace window, exit the application) instead of a plain close.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(shuttingDown)
                barManager.GetItem("fileExit", true).RaiseClick();

			base.OnClosing(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Mono raises Load again when it recreates the handle (ShowInTaskbar, as -hide
			// sets it); the tree is built on the first Load only.
			if (root != null)
				return;

		    try
		    {
                // The tray icon's context menu is the "notifyIconMenu" popup from the bar
                // definition, so its items click through barManager_ItemClick like any other menu
                // item.
                notifyIcon.ContextMenu = (PopupItem)barManager.GetItem("notifyIconMenu", true);

                // Assigning the stored value to itself makes the setter tick the
                // "viewOverlayIcons" menu item; since the value does not change, the registry
                // write and the alert are skipped.
                ShowOverlayIcons = ShowOverlayIcons;

			    // SetState runs with the current service state before any handler is attached, so
			    // the menus and tray icon start out matching the service rather than waiting for
			    // the first change.
			    root = new RootNode(Engine.GetLocalEntity("ClientEntity"));
			    root.CommandRequest += new RootNode.CommandHandler(root_CommandRequest);
			    SetState(root.ServiceNode.ServiceState);
			    root.PropertyChanged += new ENode.PropertyChangedHandler(root_PropertyChanged);

			    // The discovery and Renbelix nodes may not exist yet; root_PropertyChanged
			    // attaches these same handlers when either node appears later.
			    if (root.DiscoveryNode != null)
			    {
				    root.DiscoveryNode.PropertyChanged
					    += new ENode.PropertyChangedHandler(DiscoveryNode_PropertyChanged);
			    }

			    if (root.RenbelixNode != null)
			    {
				    root.RenbelixNode.PropertyChanged
					    += new ENode.PropertyChangedHandler(RenbelixNode_PropertyChanged);
			    }
			    root.ServiceNode.PropertyChanged
				    += new ENode.PropertyChangedHandler(ServiceNode_PropertyChanged);
			    navigator.SetRoot(root);
			    navigator.SetRoot();

			    // The status control exists here only if the bar manager already loaded its
			    // container; if it did not, barManager_ContainerLoadControl attaches it to root
			    // once root exists.
			    if (renbelixStatus != null)
			    {
				    renbelixStatus.Attach(root);
				    renbelixStatus.UpdateStatus();
                    ControlContainerItem statusContainer = barManager.GetItem("statusContainer", true) as ControlContainerItem;
                    // The docked status bar is hidden whenever the floating status window is in
                    // use.
                    barManager.GetItemBar(statusContainer).Visible = !ShowFloater;
			    }

			    if (floater == null)
			    {
				    floater = new Floater();
				    floater.ChangeDock += new EventHandler(floater_ChangeDock);
				    floater.Closing +=new CancelEventHandler(floater_Closing);
				    floater.Attach(root);
				    floater.Visible = ShowFloater;
			    }

			    root.ShowBalloon += new RootNode.ShowBalloonHandler(rootNode_OnShowBalloon);

			    EnableUpgradeMenuItem(EnableUpgradeNowMenu);

                EnableAdminOnlyItems();
            }
            catch (Exception ex)
            {
                Engine.UnexpectedException(ex);
            }

			CheckPleaseRun();
		}

		#region Public interface

		/// <summary>
		/// Uses the blocking Invoke, so a caller on another thread waits until the exit command has
		/// run on the UI thread.
		/// </summary>
		public void Die()
		{
			if (InvokeRequired)
			{
				Invoke(new V(Die));
				return;
			}
			
			barManager.GetItem("fileExit", true).RaiseClick();
		}

		/// <summary>
		/// BeginInvoke returns at once, so callers off the UI thread do not wait for the window to
		/// show.
		/// </summary>
		public void ViewShowMain()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new V(ViewShowMain));
				return;
			}

			WindowState = System.Windows.Forms.FormWindowState.Normal;
			Show();
			// Setting TopMost on and straight off raises the window above others without leaving
			// it pinned on top; the same is done to the visible backup dialog, and an open
			// registration dialog is activated so it stays in front.
			TopMost = true;
			TopMost = false;
			if(defaultBackupDlg != null && defaultBackupDlg.Visible)
			{
				defaultBackupDlg.TopMost = true;
				defaultBackupDlg.TopMost = false;
			}
			if(registerDlg != null && registerDlg.Visible)
			{
				registerDlg.Activate();
			}
		}

		/// <summary>
		/// Shows the main window first, then has the navigator open the given path.
		/// </summary>
		public void InspectBackup(string path)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new S(InspectBackup),
					new object[] {path});
				return;
			}
			
			ViewShowMain();
			navigator.Inspect(path);
		}

	    public void AddBackup(string path)
	    {
            AddBackup(path, true, null);
	    }

		/// <summary>
		/// A null path is dropped before any thread switch. CheckPath may refuse the path with a
		/// message box; otherwise a non-modal CreateBackupForm is opened, and its CreateBackup
		/// event leads to createBackupForm_CreateBackup, which checks the path again before
		/// creating the backup.
		/// </summary>
		public void AddBackup(string path, bool show, RestoreInfo restoreCookie)
		{
			if (path == null)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new AddBackupDel(AddBackup),
					new object[] { path, show, restoreCookie });
				return;
			}

			if (show)
				ViewShowMain();

			if(CheckPath(path))
			{
				var form = new CreateBackupForm(root.BackupsNode, path, restoreCookie);
				form.CreateBackup += createBackupForm_CreateBackup;
				form.Owner = this;
				form.Show();
			}
		}

		/// <summary>
		/// With a null path an empty share form opens. With a path, it must fall inside an existing
		/// backup share (ExploreNode.ShareForFilePath) and the local client and user must hold
		/// CreateBase permission there, or a message box is shown and no form opens; the form is
		/// then preset to that share's folder and the path relative to the subscription.
		/// </summary>
		public void AddShare(string path)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new S(AddShare),
					new object[] { path });
				return;
			}

			ViewShowMain();
			navigator.MoveToNode(root.SharingNode, true);

			var form = new EditShareForm(root.SharingNode);
			if (path != null)
			{
				var share = root.ExploreNode.ShareForFilePath(path);
				if (share == null)
				{
					MessageBox.Show(
						Resources.Format("Sharing.MustBackupText", path),
						Resources.GetString("Sharing.MustBackupTitle"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return;
				}

				if (!share.Allowed(SharePermission.CreateBase, root.RenbelixNode.LocalClientID, root.RenbelixNode.LocalUserID))
				{
					MessageBox.Show(
						Resources.Format("Sharing.NoPermissionText", path),
						Resources.GetString("Sharing.NoPermissionTitle"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand);
					return;
				}

				form.FolderNode = share.Folder;
				form.Relpath = share.Subscription.GetRelPath(path);
			}
			form.Show();
		}

		/// <summary>
		/// command[0] is the option and command[1] its path; unknown options are ignored.
		/// "-backupSilent" runs the check at once, the others go through the coalescer. A request
		/// made before the backups node and a panel exist stays parked and runs on a later
		/// CheckPleaseRun (panel load, backups node change, registration).
		/// </summary>
		public void PleaseExecute(string[] command)
		{
			bool immediately = false;

			switch (command[0])
			{
				case "-inspect":  pleaseInspect = command[1]; break;

				case "-backup":
					pleaseBackup = command[1];
					pleaseBackupSilent = false;
					break;

				case "-backupSilent":
					pleaseBackup = command[1];
					pleaseBackupSilent = true;
					immediately = true;
					break;

				case "-share":    pleaseShare = command[1]; break;

				default:
					return;
			}

			if (immediately)
				DoCheckPleaseRun();
			else
				CheckPleaseRun();
		}

		public RootNode RootNode
		{
			get { return root; }
		}

		public Navigator Navigator
		{
			get { return navigator; }
		}

		/// <summary>
		/// Both flags are stored in the engine config with a default of false when unset.
		/// </summary>
		public bool ShowedRegistered
		{
			get { return Engine.GetEngine().Config.Get("MainWindow.ShowedRegistered", false); }
			set { Engine.GetEngine().Config.Set("MainWindow.ShowedRegistered", value); }
		}

		public bool ShowFloater
		{
			get { return Engine.GetEngine().Config.Get("MainWindow.ShowFloater", false); }
			set { Engine.GetEngine().Config.Set("MainWindow.ShowFloater", value); }
		}

		/// <summary>
		/// Read from the registry-backed config with a default of true. The setter always updates
		/// the menu check mark but writes the registry and posts the "Shell.OverlayIconToggle"
		/// alert only when the value really changes.
		/// </summary>
		public bool ShowOverlayIcons
		{
			get { return Engine.GetEngine().Config.GetReg("ShowOverlayIcons", true); }
			set
			{
				((ButtonItem)barManager.GetItem("viewOverlayIcons", true)).Checked = value;

				if (value != ShowOverlayIcons)
				{
					// Update registry
					Engine.GetEngine().Config.SetReg("ShowOverlayIcons", value);
					string s = "Enabled." + (value ? "True" : "False");
					root.PostAlert(
						"Shell.OverlayIconToggle", Resources.GetString(s));
				}
			}
		}

        /// <summary>
        /// Builds "&lt;CommonApplicationData&gt;\Renbelix" from the machine-wide application data
        /// folder.
        /// </summary>
        private string ServiceAppDataFolder
        {
            get { return string.Format("{0}\\Renbelix", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); }
        }

		#endregion

		#region Command handlers

		// Returns false if the command isn't handled
		private bool OnFileCommand(string command)
		{
			// "fileExit" tears down in order: hide the tray icon, detach the status control and
			// the root node, dispose the trace window, then exit the application. "fileClose" only
			// hides the window, so the process keeps running behind the tray icon.
			switch (command)
			{
				case "fileExit":
					notifyIcon.Visible = false;
					renbelixStatus.Detach();
					root.Detach();
					traceWnd.Dispose();
					Application.Exit();
					break;

				case "fileClose":
					Hide();
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnViewCommand(string command)
		{
			switch (command)
			{
				case "viewOverlayIcons":
					// Toggling goes through the setter, which persists the new value and posts an
					// alert.
					ShowOverlayIcons = !ShowOverlayIcons;
					break;

				case "viewShowMain":
					ViewShowMain();
					break;

				case "viewGoBack":
					navigator.GoBack();
					break;

				case "viewGoForward":
					navigator.GoForward();
					break;

				case "viewGoUp":
					navigator.GoUp();
					break;

				case "viewRefresh":
					navigator.ViewRefresh();
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnSupportCommand(string command)
		{
		    // The outer catch reports any failure as a warning and still returns true, so a failed
		    // support command is never passed on to the navigator panel.
		    try
			{
				switch (command)
				{
					case "supportShowTrace":
						traceWnd.Show();
						traceWnd.Activate();
						break;

					case "supportDeveloperMode":
						RootNode.DeveloperMode = !RootNode.DeveloperMode;
						break;

					case "supportStopService":
						RootNode.ServiceNode.StopService();
						break;

					case "supportViewServiceLog":
						root.ServiceNode.ViewServiceLog();
						break;

					case "supportViewClientLog":
						root.ServiceNode.ViewClientLog();
						break;

					case "supportFireAllKnownAlerts":
						DoFireAllKnownAlerts();
						break;

					case "supportShowAllAlerts":
					case "supportSuppressAllAlerts":
						DoResetAllAlertSuppression(command == "supportShowAllAlerts");
						break;

					// This case and the service-config case catch their own exceptions, so the
					// user sees a message box and the error goes to UnexpectedException rather
					// than the warning report.
					case "supportClearSyncStateFolder":
						try
						{
							RootNode.ServiceNode.ClearSyncState();
							MessageBox.Show(Resources.GetString("Support.ClearSyncState.Complete"), "Renbelix Support");
						}
						catch(Exception ex)
						{
							MessageBox.Show(
								Resources.Format("Support.ClearSyncState.Exception", ex),
								"Renbelix Support");
							Engine.GetEngine().UnexpectedException(ex);
						}
						break;

					case "supportShowServiceConfig" :
						try
						{
							root.ServiceNode.ViewServiceConfig();
						}
						catch (Exception ex)
						{
							MessageBox.Show(
								Resources.Format("Support.ShowServiceConfig.Exception", ex));
							Engine.GetEngine().UnexpectedException(ex);
						}
						break;

					case "supportShowFilesOutOfSync":
						TraceFiles(true);
						break;

					case "supportShowAllFiles":
						TraceFiles(false);
						break;

					case "supportSyncNow":
						// Forces a sync only for backup shares that are subscribed; the rest are
						// skipped.
						if (RootNode.BackupsNode != null)
						{
							foreach (ShareNode share in RootNode.BackupsNode.Children)
							{
								if (share.Subscribed)
									share.Subscription.ForceSync();
							}
						}
						break;

					case "supportRunWizard":
						if (RootNode.RenbelixNode != null)
						{
							Navigator.MoveToNode(RootNode.RenbelixNode, true);
							Navigator.Panel.ExecuteCommand("renbelixConfigWiz");
						}
						break;

					// Disconnects the Renbelix node if there is one, otherwise clears the
					// discovery selection; with neither node the exception lands in the outer
					// catch and is reported as a warning.
					case "supportDisconnect":
						if (RootNode.RenbelixNode != null)
							RootNode.RenbelixNode.Disconnect();
						else if (RootNode.DiscoveryNode != null)
							RootNode.DiscoveryNode.SelectAppliance(null);
						else
							throw new ApplicationException("Cannot disconnect");
						break;

					default:
						return false;
				}
			}
			catch (Exception ex)
			{
				Engine.ReportException(ex, ExceptionSeverity.Warning);
			}
			return true;
		}

		// Returns false if the command isn't handled
		private bool OnHelpCommand(string command)
		{
			switch (command)
			{
				case "helpIndex":
					Resources.LaunchHelp("top");
					break;

				case "helpManual":
					Resources.LaunchDoc(Resources.DocumentID.ClientManual);
					break;

				case "helpUpgradeNow":
					root.DiscoveryNode.DoUpgrade();
					break;

				case "helpAbout":
				{
					var about = new AboutDlg();
					about.RenbelixCopyrightText
						= Resources.GetString("About.Copyright");
					about.RenbelixClientVersionLabel
						= Resources.GetString("About.ClientVersion");
					about.RenbelixServerNameLabel
						= Resources.GetString("About.ServerName");
					about.RenbelixServerIDLabel
						= Resources.GetString("About.ServerID");
					about.RenbelixServerSWVersionLabel
						= Resources.GetString("About.ServerSWVersion");
					about.RenbelixServerHWVersionLabel
						= Resources.GetString("About.ServerHWVersion");
					about.DotNETVersionLabel
						= Resources.GetString("About.DotNETVersion");

					// On a 1.1 runtime the service pack level is appended, for example
					// "1.1.4322.573 SP1"; a failed lookup is logged and the bare version shown.
					string dotNetVersion = Environment.Version.ToString();
					if (dotNetVersion.StartsWith("1.1"))
					{
						try
						{
							dotNetVersion += string.Format(
								" SP{0}", GenUtil.GetNetfx11SpLevel());
						}
						catch (Exception ex)
						{
							Engine.SuspiciousException(
								ex, "Querying for .NET 1.1 service pack for About dialog.");
						}
					}
					about.DotNETVersionText = dotNetVersion;
					about.RenbelixClientVersionText = Application.ProductVersion;

					if (root.RenbelixNode != null)
					{
						SlurpeeInfo info = root.RenbelixNode.Info;
						about.RenbelixServerNameText = info.HumanName;
						about.RenbelixServerIDText = info.Serial;
						about.RenbelixServerSWVersionText = info.SoftwareVersion;
						about.RenbelixServerHWVersionText = info.HardwareVersion;

						// The software version is rotated around its first dash: "abc-123" is
						// shown as "123-abc" and "a-b-c" as "b-c-a"; with no dash the text is
						// shown as it came.
						string swVersion = info.SoftwareVersion;
						int dash = swVersion.IndexOf('-');
						if (dash != -1 && dash < swVersion.Length)
						{
							about.RenbelixServerSWVersionText
								= swVersion.Substring(dash + 1, swVersion.Length - (dash + 1)) +
								"-" +
								swVersion.Substring(0, dash);
						}
					}
					else
						about.RenbelixServerHWVersionText =
							about.RenbelixServerSWVersionText =
							about.RenbelixServerIDText =
							about.RenbelixServerNameText =
							string.Empty;
					about.ShowDialog();
					break;
				}

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnWelcomeCommand(string command)
		{
			switch (command)
			{
				// Each welcome command moves the navigator to a root node; "welcomeRenbelix" uses
				// the suggested root rather than a fixed node.
				case "welcomeRenbelix":
					navigator.MoveToNode(root.SuggestedRoot, true);
					break;

				case "welcomeBackups":
					navigator.MoveToNode(root.BackupsNode, true);
					break;

				case "welcomeRemoteAccess":
					navigator.MoveToNode(root.RemoteAccessNode, true);
					break;

				case "welcomeSharing":
					navigator.MoveToNode(root.SharingNode, true);
					break;

				case "welcomeActivity":
					navigator.MoveToNode(root.ActivityNode, true);
					break;

				case "welcomeAddressBook":
					navigator.MoveToNode(root.AddressBookNode, true);
					break;

				case "welcomeRegister":
					DoRegistration();
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnRenbelixCommand(string command)
		{
			// These placeholder handlers claim their bare category name and do nothing with it,
			// which keeps that name from being passed on to the navigator panel.
			switch (command)
			{
				case "renbelix":
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnAccessCommand(string command)
		{
			// Returns false every time, so each access command falls through to the navigator
			// panel.
			return false;
		}

		// Returns false if the command isn't handled
		private bool OnBackupCommand(string command)
		{
			switch (command)
			{
				// A null path list makes DefaultBackupForm_CreateBackups open the folder browser
				// instead.
				case "backupCreate":
					DefaultBackupForm_CreateBackups(null);
					break;

				case "backupRecommended":
					// The dialog is created once and its CreateBackups event wired once; Init runs
					// on every opening so it reflects current sharing state.
					if (defaultBackupDlg == null)
					{
						defaultBackupDlg = new DefaultBackupDlg();
						defaultBackupDlg.CreateBackups +=
							new DefaultBackupDlg.CreateBackupsHandler(
								DefaultBackupForm_CreateBackups);
					}
					defaultBackupDlg.Init(root.SharingNode.Sharing);
					defaultBackupDlg.Owner = this;
					defaultBackupDlg.Show();
					break;

				case "backupDefaults":
					// Adds every selected recommended path without showing the main window; each
					// path's restore info, when there is one, is stamped with the current Windows
					// account name before the backup form opens.
					string[] paths = root.ConfigNode.RecommendedBackups.manager.SelectedPaths;
					if (paths != null)
					{
						foreach (string path in paths)
						{
							RestoreInfo restoreInfo = root.ConfigNode.RecommendedBackups.manager.GetRestoreInfoForFolderPath(path);
							if (restoreInfo != null)
							{
								// We should set these here, but instead of the recommended one, because of the way the computer label is determined
								restoreInfo.CreatedBySystemUserName = WindowsIdentity.GetCurrent().Name;
								Tracer.FormatIf(Tracer.GUI, @"backupDefaults: adding path {0} with Smart Restore info={1}", path, (Hashtable)restoreInfo);
							}
							AddBackup(path, false, restoreInfo);
						}
					}
					return true;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnShareCommand(string command)
		{
			switch (command)
			{
				case "shareCreate":
					AddShare(null);
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnFolderCommand(string command)
		{
			switch (command)
			{
				case "folder":
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnVersionCommand(string command)
		{
			switch (command)
			{
				case "version":
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnProblemCommand(string command)
		{
			switch (command)
			{
				case "problem":
					break;

				default:
					return false;
			}

			return true;
		}

		// Returns false if the command isn't handled
		private bool OnAddressCommand(string command)
		{
			switch (command)
			{
				case "address":
					break;

				default:
					return false;
			}
			
			return true;
		}

		#endregion

		#region Event handlers

		private void barManager_ItemClick(object sender, EventArgs e)
		{
			// Container groups, unnamed items, "...Menu" submenus and "status..." items are not
			// commands, so they are ignored before the cursor changes.
			BaseItem item = sender as BaseItem;
			if (item == null || item is ExplorerBarGroupItem ||
				item.Name == string.Empty || item.Name.EndsWith("Menu") ||
				item.Name.StartsWith("status"))
			{
				return;
			}

			Cursor = Cursors.WaitCursor;

			bool handled = false;

			// Both the "Backup" and "backupDefaults" categories go to OnBackupCommand; an unknown
			// category leaves handled false.
			switch(item.Category)
			{
				case "File":
					handled = OnFileCommand(item.Name);
					break;
				case "View":
					handled = OnViewCommand(item.Name);
					break;
				case "Support":
					handled = OnSupportCommand(item.Name);
					break;
				case "Help":
					handled = OnHelpCommand(item.Name);
					break;
				case "Welcome":
					handled = OnWelcomeCommand(item.Name);
					break;
				case "Renbelix":
					handled = OnRenbelixCommand(item.Name);
					break;
				case "Backup":
					handled = OnBackupCommand(item.Name);
					break;
				case "backupDefaults":
					handled = OnBackupCommand(item.Name);
					break;
				case "Access":
					handled = OnAccessCommand(item.Name);
					break;
				case "Share":
					handled = OnShareCommand(item.Name);
					break;
				case "Folder":
					handled = OnFolderCommand(item.Name);
					break;
				case "Version":
					handled = OnVersionCommand(item.Name);
					break;
				case "Problem":
					handled = OnProblemCommand(item.Name);
					break;
				case "Address":
					handled = OnAddressCommand(item.Name);
					break;
			}

			// Anything not claimed above becomes a command for the current navigator panel, so
			// panel-specific menu items need no case here.
			if (!handled)
				navigator.Panel.ExecuteCommand(item.Name);

			Cursor = Cursors.Default;
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			ViewShowMain();
		}

		/// <summary>
		/// Called for each new navigator panel: the back, forward and up buttons follow the
		/// navigator's history, and a GridPanel's context and load events are hooked.
		/// </summary>
		private void navigator_NewPanel(object sender, EventArgs e)
		{
			barManager.GetItem("viewGoBack").Enabled = navigator.CanGoBack;
			barManager.GetItem("viewGoForward").Enabled = navigator.CanGoForward;
			barManager.GetItem("viewGoUp").Enabled = navigator.CanGoUp;

			GridPanel panel = sender as GridPanel;
			if (panel != null)
			{
				panel.ContextChange += new EventHandler(panel_ContextChange);
				panel.Load += new EventHandler(panel_Load);
			}

			UpdateContext();
		}

		/// <summary>
		/// Timing is taken with tick counts and traced only when both GUI tracing and profiling are
		/// on.
		/// </summary>
		private void panel_ContextChange(object sender, EventArgs e)
		{
			int now = Environment.TickCount;
			UpdateContext();

			if (Tracer.PROFILING && Tracer.GUI)
			{
				int alsoNow = Environment.TickCount;
				Tracer.Format("MainWindow.panel_ContextChange start={0} end={1} et={2} ms",
					now, alsoNow, alsoNow - now);
			}
		}

		/// <summary>
		/// DoCheckPleaseRun needs navigator.Panel, so each panel load is a chance to run a parked
		/// command-line request.
		/// </summary>
		private void panel_Load(object sender, EventArgs e)
		{
			CheckPleaseRun();
		}

		private void registerDlg_Closed(object sender, EventArgs e)
		{
			// The email is registered only on OK and only if a Renbelix node exists; the dialog is
			// disposed whatever the result.
			if (registerDlg.DialogResult == DialogResult.OK)
			{
				if (root.RenbelixNode != null)
				{
					root.RenbelixNode.RegisterEmail(
						registerDlg.EmailAddress, true);
					CheckPleaseRun();
				}
			}
			registerDlg.Dispose();
			registerDlg = null;
		}

		/// <summary>
		/// Runs when the bar manager loads the "statusContainer" item. The status control is
		/// created once, reused on later loads, and attached to root only when root already exists;
		/// otherwise OnLoad attaches it.
		/// </summary>
		private void barManager_ContainerLoadControl(object sender, EventArgs e)
		{
			BaseItem item = sender as BaseItem;
			if (item.Name == "statusContainer")
			{
				ControlContainerItem ci = (item as ControlContainerItem);
				if (renbelixStatus == null)
				{
					renbelixStatus = new View.RenbelixStatus();
					renbelixStatus.ChangeDock
						+= new EventHandler(renbelixStatus_ChangeDock);
                    renbelixStatus.ChangeTitle
                        += new EventHandler(renbelixStatus_ChangeTitle);
					renbelixStatus.Dock = DockStyle.Fill;
					if (root != null)
						renbelixStatus.Attach(root);
				}
				ci.Control = renbelixStatus;
				renbelixStatus.UpdateStatus();
			}
		}

        private void renbelixStatus_ChangeTitle(object sender, EventArgs e)
        {
            if (statusTitleBar == null)
                statusTitleBar = barManager.GetItemBar(barManager.GetItem("statusContainer", true));

            statusTitleBar.Text = renbelixStatus.Title;
        }
        
        /// <summary>
        /// Undocking hides the docked status bar, shows the floater and persists ShowFloater as
        /// true.
        /// </summary>
        private void renbelixStatus_ChangeDock(object sender, EventArgs e)
		{
            ControlContainerItem statusContainer = barManager.GetItem("statusContainer", true) as ControlContainerItem;
            barManager.GetItemBar(statusContainer).Visible = false;
			floater.Show();
			ShowFloater = true;
		}

        /// <summary>
        /// Redocking reverses the undock step, showing the status bar, hiding the floater and
        /// persisting ShowFloater as false.
        /// </summary>
        private void floater_ChangeDock(object sender, EventArgs e)
		{
            ControlContainerItem statusContainer = barManager.GetItem("statusContainer", true) as ControlContainerItem;
            barManager.GetItemBar(statusContainer).Visible = true;
			floater.Hide();
			ShowFloater = false;
		}

		/// <summary>
		/// Closing the floater is treated as a request to redock, so the status always stays
		/// visible somewhere.
		/// </summary>
		private void floater_Closing(object sender, CancelEventArgs e)
		{
			floater_ChangeDock(sender, EventArgs.Empty);
		}

		private void root_CommandRequest(string command)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new RootNode.CommandHandler(root_CommandRequest),
					new object[] { command });
				return;
			}

			// Commands from the root node are routed by name prefix, for example "supportSyncNow"
			// to OnSupportCommand; unlike menu clicks, a command no handler claims is dropped
			// rather than passed to the panel.
			if (command.StartsWith("file"))
				OnFileCommand(command);
			else if (command.StartsWith("view"))
				OnViewCommand(command);
			else if (command.StartsWith("support"))
				OnSupportCommand(command);
			else if (command.StartsWith("help"))
				OnHelpCommand(command);
			else if (command.StartsWith("welcome"))
				OnWelcomeCommand(command);
			else if (command.StartsWith("renbelix"))
				OnRenbelixCommand(command);
			else if (command.StartsWith("backup"))
				OnBackupCommand(command);
			else if (command.StartsWith("access"))
				OnAccessCommand(command);
			else if (command.StartsWith("share"))
				OnShareCommand(command);
			else if (command.StartsWith("folder"))
				OnFolderCommand(command);
			else if (command.StartsWith("version"))
				OnVersionCommand(command);
			else if (command.StartsWith("problem"))
				OnProblemCommand(command);
			else if (command.StartsWith("address"))
				OnAddressCommand(command);
		}

		private void ServiceNode_PropertyChanged(ENode node,
			string property, object newValue, bool isPulse)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ENode.PropertyChangedHandler(ServiceNode_PropertyChanged),
					new object[] { node, property, newValue, isPulse });
				return;
			}

			// Only ServiceState changes matter here; SetState refreshes menus, the trace window
			// link and the tray icon.
			if (property != "ServiceState")
				return;
			SetState((ServiceState) newValue);
		}

		private void root_PropertyChanged(ENode node,
			string property, object newValue, bool isPulse)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ENode.PropertyChangedHandler(root_PropertyChanged),
					new object[] { node, property, newValue, isPulse });
				return;
			}

			// Reacts only to properties of the root node itself.
			if (node != root)
				return;

			if (property == "SuggestedRoot")
			{
				navigator.SetRoot();
			}
			else if (property == "DeveloperMode")
			{
				// The support menu is visible only in developer mode, matching the check mark on
				// its toggle.
				ButtonItem supportDeveloper
					= barManager.GetItem("supportDeveloperMode", true) as ButtonItem;
				
				if (supportDeveloper != null)
				{
					supportDeveloper.Checked = RootNode.DeveloperMode;
					barManager.GetItem("supportMenu", true).Visible
						= supportDeveloper.Checked;
					barManager.GetItemBar(supportDeveloper).RecalcLayout();
				}
				UpdateContext();
			}
			else if (property == "RenbelixNode")
			{
				// The Renbelix and discovery nodes can be replaced at run time, so each new node
				// gets its handler when it appears.
				if (root.RenbelixNode != null)
					root.RenbelixNode.PropertyChanged += new ENode.PropertyChangedHandler(
						RenbelixNode_PropertyChanged);
				UpdateNotifyIcon();
				UpdateContext();
			}
			else if (property == "DiscoveryNode")
			{
				if (root.DiscoveryNode != null)
					root.DiscoveryNode.PropertyChanged += new ENode.PropertyChangedHandler(
						DiscoveryNode_PropertyChanged);
				UpdateNotifyIcon();
			}
			else if (property == "BackupsNode")
			{
				CheckPleaseRun();
			}
		}

		private void DiscoveryNode_PropertyChanged(ENode node,
			string property, object newValue, bool isPulse)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ENode.PropertyChangedHandler(DiscoveryNode_PropertyChanged),
					new object[] { node, property, newValue, isPulse });
				return;
			}

			// The caption shows the selected appliance's name only while connected, and the
			// sync-now and run-wizard commands are enabled only then; disconnect is enabled on any
			// state change.
			if (property == "State")
			{
				UpdateNotifyIcon();
				UpdateCaption(root.DiscoveryNode != null &&
					root.DiscoveryNode.State == ConnectState.Connected ? root.DiscoveryNode.Selected.DisplayName : null);
				barManager.GetItem("supportSyncNow", true).Enabled
					= root.DiscoveryNode != null &&
					root.DiscoveryNode.State == ConnectState.Connected;
				barManager.GetItem("supportRunWizard", true).Enabled
					= root.DiscoveryNode != null &&
					root.DiscoveryNode.State == ConnectState.Connected;
				barManager.GetItem("supportDisconnect", true).Enabled
					= true;
			}
		}

		private void RenbelixNode_PropertyChanged(ENode node,
			string property, object newValue, bool isPulse)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ENode.PropertyChangedHandler(RenbelixNode_PropertyChanged),
					new object[] { node, property, newValue, isPulse });
				return;
			}
			
			// Events from anything other than a RenbelixNode are ignored.
			RenbelixNode renbelix = node as RenbelixNode;
			if (renbelix == null)
				return;

			switch (property)
			{
				case "RenbelixName":
					UpdateCaption((string) newValue);
					break;

				case "AccountState":
					// Pulses skip the state-driven actions. Confirmed is posted with BeginInvoke
					// so the modal access dialog opens after this handler returns; NotSent and
					// Sent post alerts that carry the email address.
					if (!isPulse)
					{
						switch (renbelix.AccountState)
						{
							case AccountState.Confirmed:
								BeginInvoke(new V(ConfirmAccessSetting));
								break;

							case AccountState.NotSent:
								root.PostAlert("Register.Error",
									renbelix.EmailAddress);
								break;

							case AccountState.Sent:
								root.PostAlert("Register.Notify",
									renbelix.EmailAddress);
								break;
						}
					}

					// There might be some updating necessary
					UpdateContext();

					break;

				case "TransferStatus":
					// Only these three transfer states refresh the tray icon; other states leave
					// it as it is.
					switch (renbelix.TransferStatus)
					{
						case TransferStatus.Idle:
						case TransferStatus.Uploading:
						case TransferStatus.Downloading:
							UpdateNotifyIcon();
							break;
					}
					break;
			}
		}

		private void createBackupForm_CreateBackup(string name, string path, RestoreInfo backupCookie)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new CreateBackupForm.CreateBackupHandler(createBackupForm_CreateBackup),
					new object[] { name, path, backupCookie });
				return;
			}

			// The path is checked again because the file system may have changed while the form
			// was open; the backup is created only if a backups node exists, then an alert is
			// posted and the view moves to the backups list.
			if(CheckPath(path) && root.BackupsNode != null)
			{
				root.BackupsNode.CreateBackup(name, path, backupCookie);
				root.PostAlert(
					"FileSharing.CreateBackup", name);
				navigator.MoveToNode(root.BackupsNode, true);
			}
		}

		private void DefaultBackupForm_CreateBackups(string[] paths)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new DefaultBackupDlg.CreateBackupsHandler(DefaultBackupForm_CreateBackups),
					new object[] { paths });
				return;
			}

			// A null list opens the folder browser and goes through the single-path AddBackup,
			// which shows the main window and the backup form.
			if (paths == null)
			{
				// Pop up the new backup wizard
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
					AddBackup(folderBrowserDialog.SelectedPath);
				return;
			}

			// The main window is shown once for a non-empty list, then each path's form opens with
			// show set to false.
			if(paths.Length > 0)
				ViewShowMain();

			foreach (string path in paths)
			{
                RestoreInfo restoreInfo = root.ConfigNode.RecommendedBackups.manager.GetRestoreInfoForFolderPath(path);
				
				if (restoreInfo != null) // The user might have cancelled CD image selection
					restoreInfo.CreatedBySystemUserName = WindowsIdentity.GetCurrent().Name;

				if (restoreInfo != null)
					Tracer.FormatIf(Tracer.GUI, "CreateBackup - RestoreInfo = {0}", (Hashtable)restoreInfo);
				AddBackup(path, false, restoreInfo);
			}
		}

		private void rootNode_OnShowBalloon(AlertNode alert, int msTimeout)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new RootNode.ShowBalloonHandler(rootNode_OnShowBalloon),
					new object[] { alert, msTimeout });
				return;
			}

			var balloon = new AlertBalloon();
			balloon.TextLabel.Text = alert.Message;

			try
			{
				// The caption is the alert name compacted to fit the balloon. If compaction throws
				// IndexOutOfRangeException, the first 12 characters plus "..." are used instead
				// ("ABCDEFGHIJKLMNOP" becomes "ABCDEFGHIJKL..."); a null name gives an empty
				// caption.
				balloon.CaptionText = GUIUtil.CompactPathToWindow(
					alert.DisplayName, balloon.Handle, -1);
			}
			catch (IndexOutOfRangeException ex)
			{
				string additionalInfo = string.Empty;
				string alertDisplayName = alert.DisplayName;
				if (alertDisplayName != null)
				{
					additionalInfo = String.Format(
						"Unable to compact balloon display name \"{0}\"",
						alert.DisplayName);
					balloon.CaptionText = alertDisplayName.Substring(
						0, Math.Min(alertDisplayName.Length, 12)) + "...";
				}
				else
				{
					additionalInfo = "Unable to compact null balloon display name.";
					balloon.CaptionText = string.Empty;
				}
				Engine.SuspiciousException(ex, additionalInfo);
			}
			catch (Exception ce)
			{
				Engine.UnexpectedException(ce);
			}

			// The timeout arrives in milliseconds and is set in whole seconds by integer division:
			// 4500 gives 4, and anything under 1000 gives 0.
			balloon.AutoCloseTimeOut = msTimeout / 1000;
			balloon.IconImage.Image = Resources.ShellImages.GetIcon(
				alert.AlertClass.IconIndex, false);
			// The alert node handles the balloon's events, and the balloon shows whether this
			// alert ID is currently suppressed.
			balloon.BalloonEvent += alert.balloon_BalloonEvent;
			balloon.IsSuppressed = alert.AlertClass.IsIDSuppressed;
			WinMM.PlaySoundEvent("RenbelixNotification");
			balloon.Show();
		}

		#endregion

		#region Private methods

		private void EnableAdminOnlyItems()
		{
			// Stop-service and clear-sync-state are enabled only for an admin user; SetState may
			// then disable stop-service again depending on service state.
			bool isAdmin = GenUtil.IsAdminUser();
			Tracer.FormatIf(Tracer.GUI, "IsAdminUser() == {0}", isAdmin);

			EnableMenuItem("supportStopService", isAdmin);
			EnableMenuItem("supportClearSyncStateFolder", isAdmin);
		}

		/// <summary>
		/// Items that are missing or are not buttons are left alone.
		/// </summary>
		private void EnableMenuItem(string item, bool enabled)
		{
			ButtonItem bi = barManager.GetItem(item, true) as ButtonItem;
			if (bi != null)
				bi.Enabled = enabled;
		}

		/// <summary>
		/// An ApplicationException is logged and null returned, so callers must cope with a null
		/// entity.
		/// </summary>
		private Entity GetServiceEntity(string name)
		{
			try
			{
				return root.ServiceNode.GetServiceEntity(name);
			}
			catch (ApplicationException ex)
			{
				Engine.SuspiciousException(ex);
			}
			return null;
		}

		/// <summary>
		/// Refreshes the upgrade manager each time the context changes and opens the upgrade dialog
		/// when one is required and none is already open.
		/// </summary>
		private void UpdateContext()
		{
			if (root.DiscoveryNode != null)
			{
				root.DiscoveryNode.RefreshUpgradeManager();

				if (root.DiscoveryNode.UpgradeNotificationRequired && upgradeDialog == null)
					UpgradeNotificationDialog();
			}
		}

		private void SetState(ServiceState state)
		{
			EnableAdminOnlyItems();
			try
			{
				// While the service is unknown, absent or still starting, the trace window is
				// detached and the file-trace and stop commands are disabled. Once it runs, the
				// trace window is attached only if it has no remote yet, and stop stays
				// admin-only. Other states change only the admin items and the tray icon.
				switch (state)
				{
					case ServiceState.Unknown:
					case ServiceState.NoService:
					case ServiceState.ServiceStarting:
                        if (traceWnd != null)
						    traceWnd.Detach();
						EnableMenuItem("supportShowFilesOutOfSync", false);
						EnableMenuItem("supportShowAllFiles", false);
						EnableMenuItem("supportStopService", false);
						break;

					case ServiceState.ServiceRunning:
						if (traceWnd.Remote == null)
							traceWnd.Attach(GetServiceEntity("EventServer")
                                as EventServer);
						EnableMenuItem("supportShowFilesOutOfSync", true);
						EnableMenuItem("supportShowAllFiles", true);
						EnableMenuItem("supportStopService", GenUtil.IsAdminUser());
						break;
				}
				UpdateNotifyIcon();
			}
			catch (Exception ex)
			{
				Engine.UnexpectedException(ex);
			}
		}

		private void SetStatusText(string text)
		{
			try
			{
				if (renbelixStatus != null)
				{
					// A null text falls back to the window's own caption.
					if (text == null)
						renbelixStatus.SetLastAction(Text);
					else
						renbelixStatus.SetLastAction(text);
				}
			}
			catch (Exception ex)
			{
				Engine.SuspiciousException(ex);
			}
		}

		private void CheckPleaseRun()
		{
			// Every trigger goes through one lazily created coalescer set up with DoCheckPleaseRun
			// and 4000 ms, rather than calling it directly; PleaseExecute skips it only for
			// "-backupSilent".
			if (checkPleaseCoalescer == null)
			{
				checkPleaseCoalescer = new Coalescer(
					new V(DoCheckPleaseRun),
					null, 4000 /*millisec*/, true);
			}
			checkPleaseCoalescer.Coalesce();
		}

		private void DoCheckPleaseRun()
		{
			if (InvokeRequired)
			{
				Invoke(new V(DoCheckPleaseRun));
				return;
			}

			// Requests stay parked until root, the navigator, a backups node and a panel all
			// exist.
			if (root == null || navigator == null)
				return;

			if (root.BackupsNode != null && navigator.Panel != null)
			{
				// Only one request runs per call, in the order backup, share, inspect; running a
				// backup or a share also drops any pending inspect.
				if (pleaseBackup != null)
				{
					if (pleaseBackupSilent)
					{
						string simpleDisplayName = MakeSimpleDisplayNameForPath(pleaseBackup);
						// hack to pass naming hints from installer
						createBackupForm_CreateBackup(simpleDisplayName, pleaseBackup, null);
					}
					else
					{
						AddBackup(pleaseBackup);
					}
					pleaseBackup = null;
					pleaseInspect = null;
					return;
				}

				if (pleaseShare != null)
				{
					AddShare(pleaseShare);
					pleaseShare = null;
					pleaseInspect = null;
					return;
				}

				if (pleaseInspect != null)
				{
					InspectBackup(pleaseInspect);
					pleaseInspect = null;
				}
			}
		}

		/// <summary>
		/// Colons and backslashes become tildes, so "C:\Docs\Work" becomes "C~~Docs~Work".
		/// </summary>
		private static string MakeSimpleDisplayNameForPath(string path)
		{
			path = path.Replace(':', '~');
			path = path.Replace('\\', '~');
			return path;
		}

		private void DoFireAllKnownAlerts()
		{
			SortedList alertClasses = root.AlertsNode.AlertClassesSorted;
			if (alertClasses != null)
			{
				// Make sure we fire some bogus alerts
				root.PostAlert("ThisIDUnknown", "arg1", "arg2");

				foreach (string id in alertClasses.Keys)
				{
					try
					{
						AlertClass ac = root.AlertsNode.LookupAlertClass(id);
						// Each "{n}" placeholder in the message and title counts as one argument,
						// repeats included: a message "{0} of {1}" with title "{0}" gives three
						// arguments "X.TestArg-0" to "X.TestArg-2" for alert ID "X". One failing
						// alert is reported and the rest still fire.
						Regex reg = new Regex("\\{[0-9]+\\}");
						int count = reg.Matches(ac.MessageFormat).Count;
						count += reg.Matches(ac.TitleFormat).Count;
						ArrayList args = new ArrayList();
						for (int i = 0; i < count; i++)
							args.Add(string.Format("{1}.TestArg-{0}", i, id));

						Tracer.FormatIf(
							Tracer.ALERTS, "Posting alert '{0}' with {1} argument(s).",
							id, args.Count);

						root.PostAlert(id, args.ToArray());
					}
					catch (Exception ex)
					{
						Engine.GetEngine().UnexpectedException(ex);
					}
				}
			}
		}

		private void DoResetAllAlertSuppression(bool show)
		{
			// Showing all alerts clears suppression and suppressing all sets it, hence the
			// negation.
			root.AlertsNode.SetAllAlertsSuppression(!show);
		}

		private void DoRegistration()
		{
			if (registerDlg == null)
			{
				registerDlg = new RegisterDlg();
				registerDlg.Closed += new EventHandler(registerDlg_Closed);
			}
			// The email options are refreshed from the Renbelix node on every opening, even when
			// the dialog is reused.
			registerDlg.EmailOptions = root.RenbelixNode.EmailOptions;
			registerDlg.Show();
			registerDlg.TopMost = true;
			registerDlg.TopMost = false;
		}

		/// <summary>
		/// For example, a null gives just the prefix and "Home" gives "&lt;prefix&gt; - Home".
		/// </summary>
		private void UpdateCaption(string contextInfo)
		{
			if (contextInfo == null)
				Text = captionPrefix;
			else
				Text = string.Format("{0} - {1}", captionPrefix, contextInfo);
		}

		/// <summary>
		/// Starts from the dark icon and the "Unknown" tip. With a service node the tip names the
		/// service state, with a Renbelix node the normal icon is used, and with a discovery node
		/// the connect state's tip replaces the service one.
		/// </summary>
		private void UpdateNotifyIcon()
		{
			Icon icon = Resources.GetIcon("GenieDark.ico");
			string tip = Resources.GetString("ServiceState.Unknown");
			bool active = false;

			if (root != null && root.ServiceNode != null)
			{
				tip = Resources.GetString("ServiceState." + root.ServiceNode.ServiceState);

				if (root.RenbelixNode != null)
				{
					icon = Resources.GetIcon("Genie.ico");
					// The icon animates only while a Renbelix node exists and transfers are not
					// idle.
					active = (root.RenbelixNode.TransferStatus != TransferStatus.Idle);
				}

				if (root.DiscoveryNode != null)
				{
					tip = Resources.GetString("ConnectState." + root.DiscoveryNode.State);
				}
			}

			// While a transfer is still active and the animation already running, the icon and tip
			// are left alone so the frames are not interrupted; when activity stops, AnimateStop
			// sets the final icon.
			if (notifyIcon.IsAnimating && (active))
				return; // Leave the (changing) icons alone while working

			notifyIcon.Icon = icon;
			notifyIcon.Text = tip;

			if (active)
				notifyIcon.AnimateStart( Resources.GetString("NotifyIcon.TransferTip"));
			else
				notifyIcon.AnimateStop(icon);
		}

		private void ConfirmAccessSetting()
		{
			// When a prior installed client version is known, the access dialog is skipped.
			bool isUpgrade =
				!(string.Empty.Equals(AppUtils.PriorInstalledClientVersion));
			if (isUpgrade && Tracer.GUI)
			{
				Tracer.FormatIf(Tracer.GUI,
					"Installer has detected prior version ({0}), skipping 'Web Access Enabled' dialog",
					AppUtils.PriorInstalledClientVersion);
			}

			// The dialog is shown at most once: after it closes, the confirmed flag is stored.
			// Unless the user opts out, remote access is enabled by default and switched on for
			// every existing child of the remote access node; either way a confirmation alert
			// names the registered email and the chosen setting.
			if (Engine.Config.Get("RemoteAccess.DefaultConfirmed", false) || isUpgrade)
				return;

			AccessDefaultDlg dlg = new AccessDefaultDlg();
			dlg.ShowDialog(this);
			root.RemoteAccessNode.AccessByDefault = !dlg.OptOut;
			if (!dlg.OptOut)
			{
				RemoteAccessNode rna = root.RemoteAccessNode;
				rna.SetRemoteAccess(rna.Children, true);
			}

			string enabledKey = "Enabled." + (dlg.OptOut ? "False" : "True");
			root.PostAlert("Register.Confirm", root.RenbelixNode.RegisteredEmail,
				Resources.GetString(enabledKey));

			Engine.Config.Set("RemoteAccess.DefaultConfirmed", true);
		}

		private bool CheckPath(string path)
		{
			// Uses the blocking Invoke so the caller gets the bool result from the UI thread.
			if (InvokeRequired)
			{
				return (bool)Invoke(new CheckPathDel(CheckPath),
					new object[] { path });
			}

			string reason;
			// On refusal ExploreNode's reason is shown in a warning box and the main window is
			// raised again before false is returned.
			if (!root.ExploreNode.CanBackup(path, out reason))
			{
				MessageBox.Show(reason, Resources.GetString(
					"FilterResults.DialogTitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);

				Activate();
				TopMost = true;
				TopMost = false;

				return false;
			}

			return true;
		}

		private void UpgradeNotificationDialog()
		{
			// The persisted flag makes OnLoad show the upgrade menu item on later starts too.
			EnableUpgradeNowMenu = true;
			EnableUpgradeMenuItem(true);
			upgradeDialog = new FortyUpgradeDlg();
			upgradeDialog.CurrentVersion = GUIUtil.EricsFriendlyVersionString(Application.ProductVersion);
			upgradeDialog.UpgradeVersion = GUIUtil.EricsFriendlyVersionString(root.DiscoveryNode.UpgradeManager.LatestVersion);
			upgradeDialog.ShowDialog();
			// The time shown is recorded whatever the user chooses. "Upgrade now" starts the
			// upgrade; "Remind later" defers by the configured hours, 168 (seven days) by default.
			root.DiscoveryNode.UpgradeManager.NotificationShownOn = DateTime.Now;
			if (upgradeDialog.UserAction == UpgradeAction.UpgradeNow)
				root.DiscoveryNode.DoUpgrade();
			else if (upgradeDialog.UserAction == UpgradeAction.RemindLater)
				root.DiscoveryNode.UpgradeManager.DeferUpgradeNotification( 
					Engine.GetEngine().Config.Get("UpgradeNotification.HoursToDelayReminder", 168));
			upgradeDialog = null;
		}

		/// <summary>
		/// Shows and enables the upgrade menu item together, or hides and disables it.
		/// </summary>
		private void EnableUpgradeMenuItem(bool flag)
		{
			BaseItem menuItem = barManager.GetItem("helpUpgradeNow", true);
			menuItem.Visible = flag;
			menuItem.Enabled = flag;
		}

		/// <summary>
		/// Persisted in the engine config, default false.
		/// </summary>
		public bool EnableUpgradeNowMenu
		{
			get {
				return Engine.Config.Get("MainWindow.EnableUpgradeNowMenu", false);
			}
			set {
				Engine.Config.Set("MainWindow.EnableUpgradeNowMenu", value);
			}
		}

		private void TraceFiles(bool unsynch)
		{
			try
			{
				// The output is written to the trace window, so it is shown and raised first; the
				// sync engine's TraceItems is called through Invoker with the out-of-sync-only
				// flag.
				traceWnd.Show();
				traceWnd.Activate();
				// Put it on top of the main window before it was activated
				traceWnd.TopMost = true;
				traceWnd.TopMost = false;

				SyncEngine sme = (SyncEngine) RootNode.ServiceNode.GetServiceEntity("SyncEngine");
				Invoker.Invoke(new B(sme.TraceItems), unsynch);
			}
			catch (Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		/// <summary>
		/// Shows the generic unexpected-error text with the exception message under it and returns
		/// the button the user picked.
		/// </summary>
		public static DialogResult UnexpectedExceptionMessage(Exception ex,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(Resources.GetString("ErrorUnexpectedText")
				+ string.Format("\n\nError:\n{0}", ex.Message),
				Resources.GetString("Global.ProductName"), buttons, icon);
		}

		#endregion

		#region Delegate decls
		/// <summary>
		/// Delegates used to re-post AddBackup and CheckPath to the UI thread.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification="[PENDING ARCH]")]
		private delegate void AddBackupDel(string path, bool show, RestoreInfo restoreCookie);
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification="[PENDING ARCH]")]
		private delegate bool CheckPathDel(string path);
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Designer code; the menu items found by name elsewhere, such as "fileExit", are not
		/// created here but come from the bar definition named in DefinitionName.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainWindow));
			this.notifyIcon = new Renbelix.Controls.NotifyIconEx();
			this.barManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.commonCreateBackup = new DevComponents.DotNetBar.ButtonItem();
			this.commonCreateShare = new DevComponents.DotNetBar.ButtonItem();
			this.commonRestore = new DevComponents.DotNetBar.ButtonItem();
			this.navigator = new Renbelix.Client.View.Navigator();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = null;
			this.notifyIcon.Icon = null;
			this.notifyIcon.Text = "Renbelix";
			this.notifyIcon.Visible = false;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// barManager
			// 
			this.barManager.AllowUserBarCustomize = false;
			this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
			this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.barManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
			this.barManager.BottomDockSite = this.barBottomDockSite;
			this.barManager.DefinitionName = "MainWindow.barManager.xml";
			this.barManager.LeftDockSite = this.barLeftDockSite;
			this.barManager.ParentForm = this;
			this.barManager.RightDockSite = this.barRightDockSite;
			this.barManager.ShowCustomizeContextMenu = false;
			this.barManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.barManager.ThemeAware = true;
			this.barManager.TopDockSite = this.barTopDockSite;
			this.barManager.ContainerLoadControl += new System.EventHandler(this.barManager_ContainerLoadControl);
			this.barManager.ItemClick += new System.EventHandler(this.barManager_ItemClick);
			// 
			// barBottomDockSite
			// 
			this.barBottomDockSite.AccessibleDescription = resources.GetString("barBottomDockSite.AccessibleDescription");
			this.barBottomDockSite.AccessibleName = resources.GetString("barBottomDockSite.AccessibleName");
			this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barBottomDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barBottomDockSite.Anchor")));
			this.barBottomDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barBottomDockSite.BackgroundImage")));
			this.barBottomDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barBottomDockSite.CausesValidation = false;
			this.barBottomDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barBottomDockSite.Dock")));
			this.barBottomDockSite.Enabled = ((bool)(resources.GetObject("barBottomDockSite.Enabled")));
			this.barBottomDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barBottomDockSite.Font")));
			this.barBottomDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barBottomDockSite.ImeMode")));
			this.barBottomDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barBottomDockSite.Location")));
			this.barBottomDockSite.Name = "barBottomDockSite";
			this.barBottomDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barBottomDockSite.RightToLeft")));
			this.barBottomDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barBottomDockSite.Size")));
			this.barBottomDockSite.TabIndex = ((int)(resources.GetObject("barBottomDockSite.TabIndex")));
			this.barBottomDockSite.TabStop = false;
			this.barBottomDockSite.Text = resources.GetString("barBottomDockSite.Text");
			this.barBottomDockSite.Visible = ((bool)(resources.GetObject("barBottomDockSite.Visible")));
			// 
			// barLeftDockSite
			// 
			this.barLeftDockSite.AccessibleDescription = resources.GetString("barLeftDockSite.AccessibleDescription");
			this.barLeftDockSite.AccessibleName = resources.GetString("barLeftDockSite.AccessibleName");
			this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barLeftDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barLeftDockSite.Anchor")));
			this.barLeftDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barLeftDockSite.BackgroundImage")));
			this.barLeftDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barLeftDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barLeftDockSite.Dock")));
			this.barLeftDockSite.Enabled = ((bool)(resources.GetObject("barLeftDockSite.Enabled")));
			this.barLeftDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barLeftDockSite.Font")));
			this.barLeftDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barLeftDockSite.ImeMode")));
			this.barLeftDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barLeftDockSite.Location")));
			this.barLeftDockSite.Name = "barLeftDockSite";
			this.barLeftDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barLeftDockSite.RightToLeft")));
			this.barLeftDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barLeftDockSite.Size")));
			this.barLeftDockSite.TabIndex = ((int)(resources.GetObject("barLeftDockSite.TabIndex")));
			this.barLeftDockSite.TabStop = false;
			this.barLeftDockSite.Text = resources.GetString("barLeftDockSite.Text");
			this.barLeftDockSite.Visible = ((bool)(resources.GetObject("barLeftDockSite.Visible")));
			// 
			// barRightDockSite
			// 
			this.barRightDockSite.AccessibleDescription = resources.GetString("barRightDockSite.AccessibleDescription");
			this.barRightDockSite.AccessibleName = resources.GetString("barRightDockSite.AccessibleName");
			this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barRightDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barRightDockSite.Anchor")));
			this.barRightDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barRightDockSite.BackgroundImage")));
			this.barRightDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barRightDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barRightDockSite.Dock")));
			this.barRightDockSite.Enabled = ((bool)(resources.GetObject("barRightDockSite.Enabled")));
			this.barRightDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barRightDockSite.Font")));
			this.barRightDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barRightDockSite.ImeMode")));
			this.barRightDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barRightDockSite.Location")));
			this.barRightDockSite.Name = "barRightDockSite";
			this.barRightDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barRightDockSite.RightToLeft")));
			this.barRightDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barRightDockSite.Size")));
			this.barRightDockSite.TabIndex = ((int)(resources.GetObject("barRightDockSite.TabIndex")));
			this.barRightDockSite.TabStop = false;
			this.barRightDockSite.Text = resources.GetString("barRightDockSite.Text");
			this.barRightDockSite.Visible = ((bool)(resources.GetObject("barRightDockSite.Visible")));
			// 
			// barTopDockSite
			// 
			this.barTopDockSite.AccessibleDescription = resources.GetString("barTopDockSite.AccessibleDescription");
			this.barTopDockSite.AccessibleName = resources.GetString("barTopDockSite.AccessibleName");
			this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barTopDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barTopDockSite.Anchor")));
			this.barTopDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barTopDockSite.BackgroundImage")));
			this.barTopDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barTopDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barTopDockSite.Dock")));
			this.barTopDockSite.Enabled = ((bool)(resources.GetObject("barTopDockSite.Enabled")));
			this.barTopDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barTopDockSite.Font")));
			this.barTopDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barTopDockSite.ImeMode")));
			this.barTopDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barTopDockSite.Location")));
			this.barTopDockSite.Name = "barTopDockSite";
			this.barTopDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barTopDockSite.RightToLeft")));
			this.barTopDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barTopDockSite.Size")));
			this.barTopDockSite.TabIndex = ((int)(resources.GetObject("barTopDockSite.TabIndex")));
			this.barTopDockSite.TabStop = false;
			this.barTopDockSite.Text = resources.GetString("barTopDockSite.Text");
			this.barTopDockSite.Visible = ((bool)(resources.GetObject("barTopDockSite.Visible")));
			// 
			// commonCreateBackup
			// 
			this.commonCreateBackup.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.commonCreateBackup.Category = "Common";
			this.commonCreateBackup.Cursor = System.Windows.Forms.Cursors.Hand;
			this.commonCreateBackup.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(63)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.commonCreateBackup.HotFontUnderline = true;
			this.commonCreateBackup.HotForeColor = System.Drawing.Color.FromArgb(((System.Byte)(126)), ((System.Byte)(124)), ((System.Byte)(124)));
			this.commonCreateBackup.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
			this.commonCreateBackup.Name = "commonCreateBackup";
			this.commonCreateBackup.Tag = resources.GetString("commonCreateBackup.Tag");
			this.commonCreateBackup.Text = resources.GetString("commonCreateBackup.Text");
			this.commonCreateBackup.Tooltip = resources.GetString("commonCreateBackup.Tooltip");
			// 
			// commonCreateShare
			// 
			this.commonCreateShare.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.commonCreateShare.Category = "Common";
			this.commonCreateShare.Cursor = System.Windows.Forms.Cursors.Hand;
			this.commonCreateShare.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(63)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.commonCreateShare.HotFontUnderline = true;
			this.commonCreateShare.HotForeColor = System.Drawing.Color.FromArgb(((System.Byte)(126)), ((System.Byte)(124)), ((System.Byte)(124)));
			this.commonCreateShare.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
			this.commonCreateShare.Name = "commonCreateShare";
			this.commonCreateShare.Tag = resources.GetString("commonCreateShare.Tag");
			this.commonCreateShare.Text = resources.GetString("commonCreateShare.Text");
			this.commonCreateShare.Tooltip = resources.GetString("commonCreateShare.Tooltip");
			// 
			// commonRestore
			// 
			this.commonRestore.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.commonRestore.Category = "Common";
			this.commonRestore.Cursor = System.Windows.Forms.Cursors.Hand;
			this.commonRestore.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(63)), ((System.Byte)(61)), ((System.Byte)(61)));
			this.commonRestore.HotFontUnderline = true;
			this.commonRestore.HotForeColor = System.Drawing.Color.FromArgb(((System.Byte)(126)), ((System.Byte)(124)), ((System.Byte)(124)));
			this.commonRestore.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
			this.commonRestore.Name = "commonRestore";
			this.commonRestore.Tag = resources.GetString("commonRestore.Tag");
			this.commonRestore.Text = resources.GetString("commonRestore.Text");
			this.commonRestore.Tooltip = resources.GetString("commonRestore.Tooltip");
			// 
			// navigator
			// 
			this.navigator.AccessibleDescription = resources.GetString("navigator.AccessibleDescription");
			this.navigator.AccessibleName = resources.GetString("navigator.AccessibleName");
			this.navigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("navigator.Anchor")));
			this.navigator.AutoScroll = ((bool)(resources.GetObject("navigator.AutoScroll")));
			this.navigator.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("navigator.AutoScrollMargin")));
			this.navigator.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("navigator.AutoScrollMinSize")));
			this.navigator.BackColor = System.Drawing.SystemColors.Control;
			this.navigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("navigator.BackgroundImage")));
			this.navigator.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("navigator.Dock")));
			this.navigator.Enabled = ((bool)(resources.GetObject("navigator.Enabled")));
			this.navigator.Font = ((System.Drawing.Font)(resources.GetObject("navigator.Font")));
			this.navigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("navigator.ImeMode")));
			this.navigator.Location = ((System.Drawing.Point)(resources.GetObject("navigator.Location")));
			this.navigator.Name = "navigator";
			this.navigator.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("navigator.RightToLeft")));
			this.navigator.Size = ((System.Drawing.Size)(resources.GetObject("navigator.Size")));
			this.navigator.TabIndex = ((int)(resources.GetObject("navigator.TabIndex")));
			this.navigator.Visible = ((bool)(resources.GetObject("navigator.Visible")));
			this.navigator.NewPanel += new System.EventHandler(this.navigator_NewPanel);
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
			this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
			// 
			// MainWindow
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.navigator);
			this.Controls.Add(this.barLeftDockSite);
			this.Controls.Add(this.barRightDockSite);
			this.Controls.Add(this.barTopDockSite);
			this.Controls.Add(this.barBottomDockSite);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.HideDontClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "MainWindow";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
