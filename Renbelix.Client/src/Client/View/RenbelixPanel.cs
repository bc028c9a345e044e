/*
 * Shows the status of one server node: labels and a disk pie that follow the node's property
 * changes, a grid of its alerts, and the alert and server commands. QueryContext decides which
 * commands are offered, and ExecuteCommand runs them. Attach refreshes the node, starts a 30
 * second polling timer and may open the configuration wizard. Detach stops the timer and hides the
 * wizard. New settings from the wizard or the properties dialog go through TargetInfoReceived,
 * which sends them, waits on an event that OnDiscoverResponse sets, and sends the old settings
 * back if the wait times out. RootNode.ConfigNode holds the serial, name and wizard-completed flag
 * that CheckShowWizard, UpdateConfigNode and ConfigureApplianceFromCW all read or write.
 */
using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

using DevComponents.DotNetBar;
using Janus.Windows.GridEX;

using Renbelix.Client.Doc;
using Renbelix.Client.Forms;
using Renbelix.Client.Forms.Wizard.Panels;
using Renbelix.Client.Forms.Wizard.Wizards;
using Renbelix.Controls;
using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.View
{
  /// <summary>
  /// Status panel for one backup server node; the alert grid lists its alerts, and the labels and
  /// pie follow that node's property changes.
  /// </summary>
  public class RenbelixPanel : GridPanel
  {
    /// <summary>
    /// Current wizard form, replaced on every ShowConfigWizard. ConfigureApplianceFromCW reads its
    /// RestorePasswordPanel, so it still points at the form that raised ApplySettings.
    /// </summary>
    private ConfigWizardForm      configWiz;
    /// <summary>
    /// Created on first use and then reused; each time it is shown it gets a fresh clone of the
    /// node info.
    /// </summary>
    private ConfigureDlg          configureDlg;
    /// <summary>
    /// True from ShowConfigWizard until HideConfigWizard. HideConfigWizard checks it, so Hide runs
    /// at most once per show.
    /// </summary>
    private bool                  configWizUp;
    /// <summary>
    /// A new event is made in each TargetInfoReceived call, and OnDiscoverResponse sets it. Before
    /// the first call it is null, so OnDiscoverResponse only reports the message type.
    /// </summary>
    private AutoResetEvent        infoAcknowledged = null;
    
    /// <summary>
    /// Used holds the whole-number percentage of disk space in use.
    /// </summary>
    private Pie                   pie;
    private Label                 pieLabel;

    private Panel                 backupPanel;
    private Label                 renbelixNameLabel;
    private Label                 renbelixStatsLabel;
    private Label                 backupStatsLabel;

    private Panel                 synchPanel;

    /// <summary>
    /// Shown in place of the alert grid when the node has no alerts.
    /// </summary>
    private Panel                 noAlertsPanel;
    private Label                 noAlertsLabel;
    private Label                 alertsTitleLabel;
    private Label                 folderSyncLabel;
    /// <summary>
    /// Its interval is 30000 ms, set in InitializeComponent. It is enabled only between Attach and
    /// Detach, and each tick calls RenbelixNode.Update.
    /// </summary>
    private System.Windows.Forms.Timer updateTimer;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Shared status colours for ok, warning and error states.
    /// </summary>
    internal static Color ColorOk      = Color.DarkSeaGreen;
    internal static Color ColorWarning = Color.DarkKhaki;
    internal static Color ColorError   = Color.RosyBrown;


    /// <summary>
    /// InitializeComponent builds the grid and the labels before the column bindings are assigned.
    /// </summary>
    public RenbelixPanel()
    {
      InitializeComponent();

      // Grid column bindings, in display order.
      Columns = new string[] {
        "Date", "AlertSummary", "ShowBalloonText",
      };
    }

    protected override void Dispose( bool disposing )
    {
      // components owns updateTimer, which was created with it as its container, so disposing it
      // also disposes the timer.
      if( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }


    protected override void OnNodeActivated(ENode node)
    {
      // Only problem-file and alert nodes are expected here; any other type throws.
      if (node.GetType() == typeof(ProblemFilesNode)) {
        // Problem-file nodes open their own view through OnNavigate; alert nodes are played in
        // place.
        OnNavigate(node);
      } else if (node.GetType() == typeof(AlertNode)) {
        ((AlertNode) node).Play(15000, false);
      } else
        throw new Exception(String.Format("Invalid type {0} in OnNodeActivated()",node.GetType()));
    }


    /// <summary>
    /// Casts the base Node. A node of any other type throws InvalidCastException, and a null Node
    /// gives null.
    /// </summary>
    public RenbelixNode RenbelixNode {
      get {
        return (RenbelixNode) Node;
      }
    }


    /// <summary>
    /// Reports the configWizUp flag, not the form's own Visible state.
    /// </summary>
    private bool ConfigWizardVisible {
      get {
        return configWizUp;
      }
    }


    /// <summary>
    /// Auto-select only when there is no grouping and exactly one row is selected, sitting just
    /// before the newly added last row. With 5 rows, the selected row must be at position 3; any
    /// other position, or several selected rows, returns false.
    /// </summary>
    [Browsable(false)]
    protected override bool AutoSelectLastAddedRow {
      get {
        GridEXSelectedItemCollection selected = Grid.SelectedItems;
        int count = selected.Count;
        if (GroupBy != string.Empty || count > 1)
          return false;
        if (count == 1) {
          GridEXRow row = Grid.GetRow();
          if (row != null && row.Position == Grid.RowCount - 2)
            return true;
        }
        return false;
      }
    }


    /// <summary>
    /// Case-insensitive, whitespace-trimmed match against the product name counts as the factory
    /// name.
    /// </summary>
    private bool ApplianceNameIsFactoryDefault {
      get {
        // Both sides are lower-cased and trimmed before comparing, so " ABC " and "abc" count as
        // the same name.
        return RenbelixNode.RenbelixName.ToLower().Trim() == Resources.GetString("Global.ProductName").ToLower().Trim();
      }
    }


    private bool WebAccountEmailIsFactoryDefault {
      get {
        // A blank or whitespace-only email counts as not set.
        return RenbelixNode.EmailAddress.Trim().Equals(string.Empty);
      }
    }


    //
    // show dialog if the config writard has not been successfully
    // completed for this slurpee.
    //
    private void CheckShowWizard()
    {
      // Syncs the stored config with the current serial and name before the completion flag is
      // read.
      UpdateConfigNode();
      
      // A non-empty prior client version means this is an install over an existing one.
      bool priorInstallDetected = AppUtils.PriorInstalledClientVersion
        != string.Empty;

      // if this is an install over an existing application and the wizard
      // has not been dismissed, don't go thru it.  Assume that the settings
      // in the prior installation will suffice.
      bool isDefaultUserSetting = ApplianceNameIsFactoryDefault ||
        WebAccountEmailIsFactoryDefault;
      // Over an existing install, the wizard is marked complete only when the name and email are
      // both already user-set. A factory-default name or blank email still shows the wizard.
      if (priorInstallDetected && 
        ! RootNode.ConfigNode.WizardCompleted && 
        ! isDefaultUserSetting)
      {
        Tracer.FormatIf(Tracer.WIZARD, 
            "Prior installation (install-over) detected, assuming prior wizard completion.  Setting completion flag.");

        // The flag is committed to the store, so later Attach calls find the wizard completed and
        // skip it.
        RootNode.ConfigNode.WizardCompleted = true;
        RootNode.ConfigNode.CommitToStore();
      }
      
      // Read after the install-over block, so a flag set just above suppresses the wizard on this
      // same call.
      if( ! RootNode.ConfigNode.WizardCompleted) {
        Tracer.FormatIf(Tracer.WIZARD, "Wizard has not been completed for slurpee ID {0}", RenbelixNode.Info.Serial);
        ShowConfigWizard();
      } else {
        Tracer.FormatIf(Tracer.WIZARD, "Wizard has been completed for slurpee ID {0}, skipping", RenbelixNode.Info.Serial);
      }
    }


    /// <summary>
    /// Applies what the user entered in the wizard. A rename is confirmed first with a 5 second
    /// wait. Email and password failures are reported and skipped, so the remaining steps still
    /// run. Configure(info) comes last and carries the renamed info only if the rename was confirmed.
    /// </summary>
    private void ConfigureApplianceFromCW()
    {
      Tracer.FormatIf(Tracer.GUI,
        "ConfigureApplianceUsingCW() for slurpee {0}",
        RenbelixNode.Info.Serial);

      // Holds the values the wizard wrote: the name, the web account email and the recommended
      // backups.
      ConfigNode config = RootNode.ConfigNode;
      
      SlurpeeInfo info = RenbelixNode.Info.Clone();
      
      // Check for a change in the Renbelix name
      if(!info.HumanName.Equals(config.RenbelixSetupRenbelixName)) {
        // Works on a clone, so RenbelixNode.Info is not changed until the server confirms.
        string oldName = info.HumanName;
        info.HumanName = config.RenbelixSetupRenbelixName; // Update the info to change the Renbelix name
        // TargetInfoReceived blocks for up to 5 seconds. On a timeout it has already sent the old
        // info back. Restoring HumanName here keeps the final Configure(info) from sending the
        // unconfirmed name again.
        if(!TargetInfoReceived(info, 5)) {
          info.HumanName = oldName;
        }
      }
      try {
        // Register user, no need to send password as the user just set it in the wizard.
        RenbelixNode.RegisterEmail(config.WebAccountEmail, true);
      } catch(Exception ex) {
        // An email failure is reported to the engine and does not stop the password and backup
        // steps.
        Engine.GetEngine().UnexpectedException(ex);
      }
      // When the wizard has no password panel, the password step is skipped.
      RestorePasswordPanel rpp = configWiz.RestorePasswordPanel;
      if(rpp != null) {
        // An empty password means none was entered, so nothing is sent.
        if(rpp.Password.Length > 0) {
          try {
            this.RenbelixNode.SetRestorePassword("", rpp.Password); // No old password, the user just set it in the wizard.
          } catch(Exception ex) {
            Engine.GetEngine().UnexpectedException(ex);
          }
        }
      }
      // Apply backups if any
      string[] paths = config.RecommendedBackups.manager.SelectedPaths;
      // Default backups are only requested when the wizard left some paths selected.
      if(paths != null && paths.Length > 0) {
        // The command carries no paths; RootNode handles it by name.
        RootNode.OnCommandRequest("backupDefaults");
      }
      // Sent on every wizard apply, even when the name did not change; in that case it carries the
      // clone of the current info.
      RenbelixNode.Configure(info);
    }
    
    
    private void HideConfigWizard() 
    {
      // Hide is skipped when the wizard is not marked as up.
      if(configWizUp) {
        configWizUp = false;
        configWiz.Hide();
      }
    }
    
    
    private void ShowConfigWizard() 
    {
      // Unhook the old form's handler so a replaced wizard cannot apply its settings a second
      // time.
      if(configWiz != null) {
        configWiz.ApplySettings -= new WizardForm.ApplyWizardSettingsHandler(configWizard_ApplySettings);
      }
      // A new form is made on each call; the flag is set only after Show returns.
      configWiz = new ConfigWizardForm();
      configWiz.ApplySettings += new WizardForm.ApplyWizardSettingsHandler(configWizard_ApplySettings);
      configWiz.RenbelixNode = RenbelixNode;
      configWiz.Initialize();
      configWiz.Show();
      configWizUp = true;
    }


    /// <summary>
    /// Refresh the data before starting the 30 second timer, then pulse events so the labels fill
    /// in. The wizard check runs last, when the node data is current.
    /// </summary>
    public override void Attach(ENode node)
    {
      base.Attach(node);
      
      RenbelixNode.Update();
      updateTimer.Enabled = true;

      RenbelixNode.PulseEvents();

      CheckShowWizard();
    }


    /// <summary>
    /// Stop polling and hide any open wizard before the node is released.
    /// </summary>
    public override void Detach()
    {
      updateTimer.Enabled = false;
      if (ConfigWizardVisible)
        HideConfigWizard();
      ENode node = Node;
      base.Detach();
    }

    
    public override GridPanel.TaskState QueryContext(string element)
    {
      // Commands with no case here, and cases that end in break, fall to base.QueryContext. For
      // example, disconnect with DeveloperMode off is decided by the base class.
      switch (element) {
        case RootNode.CMD_RENBELIX_DISCONNECT:
          if (RootNode.DeveloperMode)
            return GridPanel.TaskState.Normal;
          break;
        case RootNode.CMD_RENBELIX_GROUP:
        case RootNode.CMD_RENBELIX_PROPERTIES:
        case RootNode.CMD_RENBELIX_PASSWORD:
          return GridPanel.TaskState.Normal;
        case RootNode.CMD_RENBELIX_CONFIGWIZ:
          if (RootNode.DeveloperMode)
            return GridPanel.TaskState.Normal;
          break;
        case RootNode.CMD_RENBELIX_RESCAN:
          // Rescan is always hidden on this panel.
          return GridPanel.TaskState.Hidden;
        case RootNode.CMD_ALERT_GROUP:
            return GridPanel.TaskState.Normal;
        case RootNode.CMD_ALERT_VIEW:
        case RootNode.CMD_ALERT_DISMISS:
          if (SelectedSingle)
            return GridPanel.TaskState.Normal;
          break;
        case RootNode.CMD_ALERT_DISMISS_SELECTED:
          if (SelectedSome)
            return GridPanel.TaskState.Normal;
          break;
        // Dismiss-all is disabled rather than hidden when there are no alerts.
        case RootNode.CMD_ALERT_DISMISS_ALL:
          if (RenbelixNode.NumChildren > 0)
            return GridPanel.TaskState.Normal;
          else
            return GridPanel.TaskState.Disabled;
        // Silencing is hidden for non-balloon alerts and for alerts whose ID is already
        // suppressed.
        case RootNode.CMD_ALERT_DISABLE:
          if (SelectedSingle) {
            // A selected node that is not an alert gives null here and falls through to the base
            // class.
            AlertNode alert = SelectedNodes[0] as AlertNode;
            if (alert != null) {
              if (SelectedSingle) {
                if(!alert.AlertClass.IsBalloon || alert.AlertClass.IsIDSuppressed) {
                  return GridPanel.TaskState.Hidden;
                }
                return GridPanel.TaskState.Normal;
              }
            }
          }
          break;
        case RootNode.CMD_ALERT_ENABLE:
          if (SelectedSingle) {
            AlertNode alert = SelectedNodes[0] as AlertNode;
            // Enable is offered only when the selected alert's balloon is turned off.
            if (alert != null && !alert.ShowBalloon)
              return GridPanel.TaskState.Normal;
          }
          break;
        case RootNode.CMD_WELCOME_RENBELIX:
          return GridPanel.TaskState.Selected;
      }
      
      return base.QueryContext(element);
    }


    public override void ExecuteCommand(string command)
    {
      // Commands with no case here are passed to base.ExecuteCommand.
      switch (command) {
        case RootNode.CMD_RENBELIX_DISCONNECT:
          RenbelixNode.Disconnect();
          break;
        case RootNode.CMD_RENBELIX_PROPERTIES:
          ConfigureAppliance();
          break;
        case RootNode.CMD_RENBELIX_PASSWORD:
          ChangePassword();
          break;
        case RootNode.CMD_RENBELIX_CONFIGWIZ:
          ShowConfigWizard();
          break;
        case RootNode.CMD_ALERT_VIEW:
            // Reads the first selection; QueryContext offers view only when exactly one node is
            // selected.
            AlertNode alert = SelectedNodes[0] as AlertNode;
            if (alert != null) {
              RootNode.ShowBalloonOnUIThread(alert, 30000, false);
            }
            break;
        // Dismiss and dismiss-selected both clear every selected alert node and skip other node
        // types.
        case RootNode.CMD_ALERT_DISMISS:
        case RootNode.CMD_ALERT_DISMISS_SELECTED:
            foreach (ENode e in SelectedNodes) {
              AlertNode aln = e as AlertNode;
              if (aln != null) {
                RenbelixNode.ClearAlert(aln);
              }
            }
          break;
        case RootNode.CMD_ALERT_DISMISS_ALL:
          RenbelixNode.ClearAllAlerts();
          break;
        case RootNode.CMD_ALERT_ENABLE:
        // Enable and disable share one toggle; QueryContext only offers each when a single alert
        // is selected.
        case RootNode.CMD_ALERT_DISABLE:
          AlertNode an = SelectedNodes[0] as AlertNode;
          // Flips the balloon flag of the first selected node, so Disable turns a shown balloon
          // off and Enable turns it back on.
          an.ShowBalloon = !(an.ShowBalloon);
          break;
        default:
          base.ExecuteCommand(command);
          break;
      }
    }


    //-- events

    void configWizard_ApplySettings(WizardForm sender)
    {
      // The wizard is hidden before the settings are applied, so it is off screen during the wait
      // of up to 5 seconds in TargetInfoReceived.
      HideConfigWizard();
      
      ConfigureApplianceFromCW();
    }


    protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      // Ignores changes pulsed for any node other than the one attached.
      if(node != Node)
        return;

      switch(property) {
        case "RenbelixName":
          // The name is placed into a resource template rather than shown raw.
          renbelixNameLabel.Text = Resources.Format("RenbelixPanel.RenbelixNameTemplate", RenbelixNode.RenbelixName);
          break;
        case "NumClients":
        case "NumFiles":
          // NumClients fills the template's first slot and NumFiles its second; a change to either
          // redraws both.
          renbelixStatsLabel.Text = String.Format(Resources.GetString("RenbelixPanel.RenbelixStatsTemplate"), RenbelixNode.NumClients, RenbelixNode.NumFiles);
          break;
        case "UnSynchCount":
        case "LastSynchTime":
        case "SynchTimeEstimate":
          // The text shows only UnSynchCount and LastSynchTime. A SynchTimeEstimate change just
          // redraws the same two values.
          backupStatsLabel.Text = String.Format(Resources.GetString("RenbelixPanel.BackupStatsTemplate"), RenbelixNode.UnSynchCount, SortableDate.ToString(RenbelixNode.LastSynchTime));
          break;
        case "DiskFree":
        case "DiskUsed":
          // The pie takes the floor of the percentage, so 97.6 shows as 97. The label colour is
          // judged on the unrounded value: 98 and above is red, 95 and above is yellow, anything
          // lower is dark green.
          double used = RenbelixNode.DiskPercentUsed;
          pie.Used = (int) Math.Floor(used);
          double free = RenbelixNode.DiskPercentAvailable;
          // The label shows the free amount and the free percentage, while the colour below
          // follows the used percentage.
          pieLabel.Text = Resources.Format("RenbelixPanel.PieLabelTemplate", RenbelixNode.DiskFree, free);
          if (used >= 98)
            pieLabel.ForeColor = Color.Red;
          else if (used >= 95)
            pieLabel.ForeColor = Color.Yellow;
          else
            pieLabel.ForeColor = Color.DarkGreen;
          break;
        // Zero alerts hides the list and shows the no-alerts panel. The grid is brought to the
        // front again so it stays on top when shown.
        case "AlertCount":
          // The grid shows only when there is at least one alert; the no-alerts panel shows only
          // at exactly zero.
          ViewList = RenbelixNode.AlertCount > 0;
          noAlertsPanel.Visible = RenbelixNode.AlertCount == 0;
          Grid.BringToFront();
          break;
      }
    }


    private void backupLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Each link moves the view to the matching node under RootNode.
      OnNavigate(RootNode.BackupsNode);
    }

    private void sharingLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      OnNavigate(RootNode.SharingNode);
    }


    private void updateTimer_Tick(object sender, System.EventArgs e)
    {
      // Polls the node; the resulting property changes reach OnPropertyChanged.
      RenbelixNode.Update();
    }


    //--

    private bool OnDiscoverResponse(SlurpeeInfo info)
    {
      // Only this message type counts as an acknowledgement. Any other type returns false and
      // leaves the event unset.
      bool isResponse = info.MessageType.Equals("caldatro-response");
      // The null check covers responses that arrive before the first TargetInfoReceived call.
      if (isResponse && infoAcknowledged != null) {
        infoAcknowledged.Set();
      }

      return isResponse;
    }


    /// <summary>
    /// Sends the new configuration and blocks the calling thread for up to the given number of
    /// seconds, waiting for the server to acknowledge it. If no acknowledgement arrives in time,
    /// the previous configuration is sent back and a NotConfigured alert is posted. Returns whether
    /// it was acknowledged.
    /// </summary>
    private bool TargetInfoReceived(SlurpeeInfo info, int seconds)
    {
      DiscoveryNode discoveryNode = RootNode.DiscoveryNode;
      // Replies for this serial go to OnDiscoverResponse, which sets infoAcknowledged.
      discoveryNode.RegisterReceiver(new DiscoveryNode.ResponseReceiver(OnDiscoverResponse), info.Serial);
      // A new unsignalled event is made on each call.
      infoAcknowledged = new AutoResetEvent(false); 
			
      // Retrieve the current configuration in case the new one can't be confirmed
      SlurpeeInfo info0 = RenbelixNode.Info.Clone();

      Tracer.FormatIf(Tracer.DISCOVERY, "Requesting reconfiguration.\nCurrent Configuration:\n{0}\nNew Configuration\n{1}", info0.ToString(), info.ToString());
      RenbelixNode.Configure(info);
      
      // infoAcknowledged was set just above, so the WaitOne result decides the outcome.
      bool retConfirmed = true;
      
      // Wait for new configuration to be received and acknowledged
      if (infoAcknowledged != null) {
        // WaitOne returns false on a timeout. With seconds = 5, the calling thread blocks for at
        // most 5 seconds.
        retConfirmed = infoAcknowledged.WaitOne(new TimeSpan(0, 0, seconds), false);
      }
      
      if(retConfirmed) {
        RootNode.PostAlert("RenbelixPanel.Configured", info.HumanName);
        // The panel title takes the new name. UpdateConfigNode then stores the serial and name, so
        // the wizard's stored name matches the server.
        Title = info.HumanName;
        RenbelixNode.Update();
        UpdateConfigNode();
        SlurpeeInfo si = RenbelixNode.Info;
        Tracer.FormatIf(Tracer.DISCOVERY, "Reconfiguration acknowledged.  Configurations {0}.\nCurrent{1}\nPrevious\n{2}",
          info0.SameAs(si) ? " are the same" : "are different",
          si.ToString(), info0.ToString());
      }
      else {
        // Rollback: the pre-change clone is sent again, and a NotConfigured alert names the
        // rejected name.
        RenbelixNode.Configure(info0);        
        Tracer.TraceIf(Tracer.DISCOVERY, new object[] {"Reconfiguration confirmation not acknowledged"});
        RootNode.PostAlert("RenbelixPanel.NotConfigured", info.HumanName);
      }
      return retConfirmed;
    }


    private void ConfigureAppliance()
    {
      // The dialog gets TargetInfoReceived as its update callback, so its changes get the same
      // acknowledgement wait and rollback.
      if (configureDlg == null)
        configureDlg = new ConfigureDlg(false, new ConfigureDlg.UpdateInfoDelegate(TargetInfoReceived));
      
      // Every show gets a new clone, so edits left unsaved in an earlier show are not carried into
      // this one.
      configureDlg.Info = RenbelixNode.Info.Clone();
      configureDlg.Show();
    }

    /// <summary>
    /// Loops until the change succeeds, the user cancels, or an unexpected error occurs. Status 8
    /// and ApplicationException both show the mismatch message and allow a retry; other exceptions
    /// end the loop after the error is reported.
    /// </summary>
    private void ChangePassword()
    {
      SetPasswordDlg passwordDlg = new SetPasswordDlg();
      bool quitLoop = false;
      do {
        // Any result other than OK, such as Cancel or closing the dialog, ends the loop.
        if(passwordDlg.ShowDialog(this) == DialogResult.OK) {
          try {
            // quitLoop is set before the status check, so any status other than FailBadPassword
            // ends the loop.
            int status = RenbelixNode.SetRestorePassword(passwordDlg.OldPassword, passwordDlg.Password);
            quitLoop = true;
            if(status == Renbelix.Core.XmlRpc.XmlRpcException.FailBadPassword) {
              DialogResult action = MessageBox.Show(Resources.GetString("SetRestorePassword.PasswordMismatchError"), 
                                                Resources.GetString("Global.ProductName"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
              // Retry leaves quitLoop false, and the same dialog instance is shown again.
              quitLoop = action == DialogResult.Cancel;
            }
          }
          catch(ApplicationException e) {
            Tracer.Format("Got exception {0}\n{1} in SetRestorePassword", e, e.InnerException);
            DialogResult action = MessageBox.Show(Resources.GetString("SetRestorePassword.PasswordMismatchError"), 
              Resources.GetString("Global.ProductName"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
            if(action == DialogResult.Cancel) {
              quitLoop = true;
            }
          }
          catch(Exception ex) {
            Tracer.Format("ChangePassword failed, got exception '{0}'\n  innerException={1}", ex.ToString(), Tracer.ToString(ex.InnerException));
            MainWindow.UnexpectedExceptionMessage(ex, MessageBoxButtons.OK, MessageBoxIcon.Error);
            quitLoop = true;
          }
        }
        else {
          quitLoop = true;
        }
      } while(!quitLoop);
    }

    /// <summary>
    /// Copies the node's serial into ParameterSet and its name into RenbelixSetupRenbelixName, then
    /// commits them. CheckShowWizard and TargetInfoReceived call it so the stored values follow the
    /// node.
    /// </summary>
    private void UpdateConfigNode()
    {
      ConfigNode cn = RootNode.ConfigNode;
      cn.ParameterSet = RenbelixNode.Info.Serial;
      cn.RenbelixSetupRenbelixName = RenbelixNode.Info.HumanName;
      cn.CommitToStore();
    }
    /// <summary>
    /// Builds the panel layout. Most control properties come from the class resources by control
    /// name. It sets the timer to 30000 ms with its Tick handler and adds three panels to the
    /// control. The grid and panels are held in BeginInit and SuspendLayout until all properties
    /// are set, then released together at the end.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenbelixPanel));
      Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
      this.renbelixStatsLabel = new System.Windows.Forms.Label();
      this.pie = new Renbelix.Controls.Pie();
      this.pieLabel = new System.Windows.Forms.Label();
      this.backupPanel = new System.Windows.Forms.Panel();
      this.renbelixNameLabel = new System.Windows.Forms.Label();
      this.updateTimer = new System.Windows.Forms.Timer(this.components);
      this.synchPanel = new System.Windows.Forms.Panel();
      this.folderSyncLabel = new System.Windows.Forms.Label();
      this.backupStatsLabel = new System.Windows.Forms.Label();
      this.alertsTitleLabel = new System.Windows.Forms.Label();
      this.noAlertsPanel = new System.Windows.Forms.Panel();
      this.noAlertsLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
      this.backupPanel.SuspendLayout();
      this.synchPanel.SuspendLayout();
      this.noAlertsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // topPanel
      // 
      this.topPanel.AccessibleDescription = ((string)(resources.GetObject("topPanel.AccessibleDescription")));
      this.topPanel.AccessibleName = ((string)(resources.GetObject("topPanel.AccessibleName")));
      this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("topPanel.Anchor")));
      this.topPanel.AutoScroll = ((bool)(resources.GetObject("topPanel.AutoScroll")));
      this.topPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("topPanel.AutoScrollMargin")));
      this.topPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("topPanel.AutoScrollMinSize")));
      this.topPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topPanel.BackgroundImage")));
      this.topPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("topPanel.Dock")));
      this.topPanel.Enabled = ((bool)(resources.GetObject("topPanel.Enabled")));
      this.topPanel.Font = ((System.Drawing.Font)(resources.GetObject("topPanel.Font")));
      this.topPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("topPanel.ImeMode")));
      this.topPanel.Location = ((System.Drawing.Point)(resources.GetObject("topPanel.Location")));
      this.topPanel.Name = "topPanel";
      this.topPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("topPanel.RightToLeft")));
      this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
      this.topPanel.TabIndex = ((int)(resources.GetObject("topPanel.TabIndex")));
      this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
      // 
      // grid
      // 
      this.grid.ControlStyle.ControlColor = System.Drawing.SystemColors.ActiveCaption;
      gridEXLayout1.LayoutReferences.AddRange(new Janus.Windows.Common.Layouts.JanusLayoutReference[] {
                                                                                                         new Janus.Windows.Common.Layouts.JanusLayoutReference("GridEXLayoutData.RootTable.Columns.Column4.ButtonImage", ((System.Drawing.Bitmap)(resources.GetObject("resource")))),
                                                                                                         new Janus.Windows.Common.Layouts.JanusLayoutReference("SlurpeeIcon", ((System.Drawing.Bitmap)(resources.GetObject("resource1"))))});
      gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
      this.grid.DesignTimeLayout = gridEXLayout1;
      this.grid.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
      this.grid.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
      this.grid.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
      this.grid.GroupByBoxFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(100)), ((System.Byte)(120)));
      this.grid.GroupByBoxFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(170)), ((System.Byte)(170)), ((System.Byte)(190)));
      this.grid.GroupByBoxFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.Horizontal;
      this.grid.GroupByBoxFormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
      this.grid.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(170)));
      this.grid.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.Color.AliceBlue;
      this.grid.GroupRowFormatStyle.BackColor = System.Drawing.Color.White;
      this.grid.GroupRowFormatStyle.BackColorGradient = System.Drawing.Color.Transparent;
      this.grid.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
      this.grid.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Trim;
      this.grid.HeaderFormatStyle.BackColor = System.Drawing.SystemColors.Window;
      this.grid.HeaderFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(120)), ((System.Byte)(120)), ((System.Byte)(140)));
      this.grid.HeaderFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.Horizontal;
      this.grid.HeaderFormatStyle.FontSize = 10F;
      this.grid.Location = ((System.Drawing.Point)(resources.GetObject("grid.Location")));
      this.grid.Name = "grid";
      this.grid.RowFormatStyle.BackColor = System.Drawing.Color.Transparent;
      this.grid.SelectedInactiveFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
      this.grid.SelectedInactiveFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
      this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
      this.grid.TableHeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Flat;
      this.grid.TotalRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
      this.grid.WatermarkImage.Alpha = 25;
      ((Janus.Windows.GridEX.ScrollableBase)(this.grid)).WatermarkImage.Image = ((System.Drawing.Image)(resources.GetObject("grid.WatermarkImage.Image")));
      ((Janus.Windows.GridEX.ScrollableBase)(this.grid)).WatermarkImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("grid.WatermarkImage.ImageAlign")));
      ((Janus.Windows.GridEX.ScrollableBase)(this.grid)).WatermarkImage.WashMode = Janus.Windows.GridEX.WashMode.LighterGrayscale;
      // 
      // renbelixStatsLabel
      // 
      this.renbelixStatsLabel.AccessibleDescription = ((string)(resources.GetObject("renbelixStatsLabel.AccessibleDescription")));
      this.renbelixStatsLabel.AccessibleName = ((string)(resources.GetObject("renbelixStatsLabel.AccessibleName")));
      this.renbelixStatsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("renbelixStatsLabel.Anchor")));
      this.renbelixStatsLabel.AutoSize = ((bool)(resources.GetObject("renbelixStatsLabel.AutoSize")));
      this.renbelixStatsLabel.BackColor = System.Drawing.Color.Transparent;
      this.renbelixStatsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("renbelixStatsLabel.Dock")));
      this.renbelixStatsLabel.Enabled = ((bool)(resources.GetObject("renbelixStatsLabel.Enabled")));
      this.renbelixStatsLabel.Font = ((System.Drawing.Font)(resources.GetObject("renbelixStatsLabel.Font")));
      this.renbelixStatsLabel.Image = ((System.Drawing.Image)(resources.GetObject("renbelixStatsLabel.Image")));
      this.renbelixStatsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("renbelixStatsLabel.ImageAlign")));
      this.renbelixStatsLabel.ImageIndex = ((int)(resources.GetObject("renbelixStatsLabel.ImageIndex")));
      this.renbelixStatsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("renbelixStatsLabel.ImeMode")));
      this.renbelixStatsLabel.Location = ((System.Drawing.Point)(resources.GetObject("renbelixStatsLabel.Location")));
      this.renbelixStatsLabel.Name = "renbelixStatsLabel";
      this.renbelixStatsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("renbelixStatsLabel.RightToLeft")));
      this.renbelixStatsLabel.Size = ((System.Drawing.Size)(resources.GetObject("renbelixStatsLabel.Size")));
      this.renbelixStatsLabel.TabIndex = ((int)(resources.GetObject("renbelixStatsLabel.TabIndex")));
      this.renbelixStatsLabel.Text = resources.GetString("renbelixStatsLabel.Text");
      this.renbelixStatsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("renbelixStatsLabel.TextAlign")));
      this.renbelixStatsLabel.Visible = ((bool)(resources.GetObject("renbelixStatsLabel.Visible")));
      // 
      // pie
      // 
      this.pie.AccessibleDescription = ((string)(resources.GetObject("pie.AccessibleDescription")));
      this.pie.AccessibleName = ((string)(resources.GetObject("pie.AccessibleName")));
      this.pie.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pie.Anchor")));
      this.pie.AutoScroll = ((bool)(resources.GetObject("pie.AutoScroll")));
      this.pie.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pie.AutoScrollMargin")));
      this.pie.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pie.AutoScrollMinSize")));
      this.pie.BackColor = System.Drawing.Color.Transparent;
      this.pie.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pie.BackgroundImage")));
      this.pie.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pie.Dock")));
      this.pie.Enabled = ((bool)(resources.GetObject("pie.Enabled")));
      this.pie.Font = ((System.Drawing.Font)(resources.GetObject("pie.Font")));
      this.pie.FreeColor = System.Drawing.SystemColors.Highlight;
      this.pie.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pie.ImeMode")));
      this.pie.LineColor = System.Drawing.Color.Black;
      this.pie.Location = ((System.Drawing.Point)(resources.GetObject("pie.Location")));
      this.pie.Name = "pie";
      this.pie.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pie.RightToLeft")));
      this.pie.Size = ((System.Drawing.Size)(resources.GetObject("pie.Size")));
      this.pie.TabIndex = ((int)(resources.GetObject("pie.TabIndex")));
      this.pie.Text = resources.GetString("pie.Text");
      this.pie.Used = 25;
      this.pie.UsedColor = System.Drawing.SystemColors.ControlLight;
      this.pie.Visible = ((bool)(resources.GetObject("pie.Visible")));
      // 
      // pieLabel
      // 
      this.pieLabel.AccessibleDescription = ((string)(resources.GetObject("pieLabel.AccessibleDescription")));
      this.pieLabel.AccessibleName = ((string)(resources.GetObject("pieLabel.AccessibleName")));
      this.pieLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pieLabel.Anchor")));
      this.pieLabel.AutoSize = ((bool)(resources.GetObject("pieLabel.AutoSize")));
      this.pieLabel.BackColor = System.Drawing.Color.Transparent;
      this.pieLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pieLabel.Dock")));
      this.pieLabel.Enabled = ((bool)(resources.GetObject("pieLabel.Enabled")));
      this.pieLabel.Font = ((System.Drawing.Font)(resources.GetObject("pieLabel.Font")));
      this.pieLabel.ForeColor = System.Drawing.Color.DarkGreen;
      this.pieLabel.Image = ((System.Drawing.Image)(resources.GetObject("pieLabel.Image")));
      this.pieLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("pieLabel.ImageAlign")));
      this.pieLabel.ImageIndex = ((int)(resources.GetObject("pieLabel.ImageIndex")));
      this.pieLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pieLabel.ImeMode")));
      this.pieLabel.Location = ((System.Drawing.Point)(resources.GetObject("pieLabel.Location")));
      this.pieLabel.Name = "pieLabel";
      this.pieLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pieLabel.RightToLeft")));
      this.pieLabel.Size = ((System.Drawing.Size)(resources.GetObject("pieLabel.Size")));
      this.pieLabel.TabIndex = ((int)(resources.GetObject("pieLabel.TabIndex")));
      this.pieLabel.Text = resources.GetString("pieLabel.Text");
      this.pieLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("pieLabel.TextAlign")));
      this.pieLabel.Visible = ((bool)(resources.GetObject("pieLabel.Visible")));
      // 
      // backupPanel
      // 
      this.backupPanel.AccessibleDescription = ((string)(resources.GetObject("backupPanel.AccessibleDescription")));
      this.backupPanel.AccessibleName = ((string)(resources.GetObject("backupPanel.AccessibleName")));
      this.backupPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("backupPanel.Anchor")));
      this.backupPanel.AutoScroll = ((bool)(resources.GetObject("backupPanel.AutoScroll")));
      this.backupPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("backupPanel.AutoScrollMargin")));
      this.backupPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("backupPanel.AutoScrollMinSize")));
      this.backupPanel.BackColor = System.Drawing.Color.Transparent;
      this.backupPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("backupPanel.BackgroundImage")));
      this.backupPanel.Controls.Add(this.renbelixStatsLabel);
      this.backupPanel.Controls.Add(this.pieLabel);
      this.backupPanel.Controls.Add(this.pie);
      this.backupPanel.Controls.Add(this.renbelixNameLabel);
      this.backupPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("backupPanel.Dock")));
      this.backupPanel.Enabled = ((bool)(resources.GetObject("backupPanel.Enabled")));
      this.backupPanel.Font = ((System.Drawing.Font)(resources.GetObject("backupPanel.Font")));
      this.backupPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("backupPanel.ImeMode")));
      this.backupPanel.Location = ((System.Drawing.Point)(resources.GetObject("backupPanel.Location")));
      this.backupPanel.Name = "backupPanel";
      this.backupPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("backupPanel.RightToLeft")));
      this.backupPanel.Size = ((System.Drawing.Size)(resources.GetObject("backupPanel.Size")));
      this.backupPanel.TabIndex = ((int)(resources.GetObject("backupPanel.TabIndex")));
      this.backupPanel.Text = resources.GetString("backupPanel.Text");
      this.backupPanel.Visible = ((bool)(resources.GetObject("backupPanel.Visible")));
      // 
      // renbelixNameLabel
      // 
      this.renbelixNameLabel.AccessibleDescription = ((string)(resources.GetObject("renbelixNameLabel.AccessibleDescription")));
      this.renbelixNameLabel.AccessibleName = ((string)(resources.GetObject("renbelixNameLabel.AccessibleName")));
      this.renbelixNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("renbelixNameLabel.Anchor")));
      this.renbelixNameLabel.AutoSize = ((bool)(resources.GetObject("renbelixNameLabel.AutoSize")));
      this.renbelixNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("renbelixNameLabel.Dock")));
      this.renbelixNameLabel.Enabled = ((bool)(resources.GetObject("renbelixNameLabel.Enabled")));
      this.renbelixNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("renbelixNameLabel.Font")));
      this.renbelixNameLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.renbelixNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("renbelixNameLabel.Image")));
      this.renbelixNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("renbelixNameLabel.ImageAlign")));
      this.renbelixNameLabel.ImageIndex = ((int)(resources.GetObject("renbelixNameLabel.ImageIndex")));
      this.renbelixNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("renbelixNameLabel.ImeMode")));
      this.renbelixNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("renbelixNameLabel.Location")));
      this.renbelixNameLabel.Name = "renbelixNameLabel";
      this.renbelixNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("renbelixNameLabel.RightToLeft")));
      this.renbelixNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("renbelixNameLabel.Size")));
      this.renbelixNameLabel.TabIndex = ((int)(resources.GetObject("renbelixNameLabel.TabIndex")));
      this.renbelixNameLabel.Text = resources.GetString("renbelixNameLabel.Text");
      this.renbelixNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("renbelixNameLabel.TextAlign")));
      this.renbelixNameLabel.UseMnemonic = false;
      this.renbelixNameLabel.Visible = ((bool)(resources.GetObject("renbelixNameLabel.Visible")));
      // 
      // updateTimer
      // 
      this.updateTimer.Interval = 30000;
      this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
      // 
      // synchPanel
      // 
      this.synchPanel.AccessibleDescription = ((string)(resources.GetObject("synchPanel.AccessibleDescription")));
      this.synchPanel.AccessibleName = ((string)(resources.GetObject("synchPanel.AccessibleName")));
      this.synchPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("synchPanel.Anchor")));
      this.synchPanel.AutoScroll = ((bool)(resources.GetObject("synchPanel.AutoScroll")));
      this.synchPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("synchPanel.AutoScrollMargin")));
      this.synchPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("synchPanel.AutoScrollMinSize")));
      this.synchPanel.BackColor = System.Drawing.Color.Transparent;
      this.synchPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("synchPanel.BackgroundImage")));
      this.synchPanel.Controls.Add(this.folderSyncLabel);
      this.synchPanel.Controls.Add(this.backupStatsLabel);
      this.synchPanel.Controls.Add(this.alertsTitleLabel);
      this.synchPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("synchPanel.Dock")));
      this.synchPanel.Enabled = ((bool)(resources.GetObject("synchPanel.Enabled")));
      this.synchPanel.Font = ((System.Drawing.Font)(resources.GetObject("synchPanel.Font")));
      this.synchPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("synchPanel.ImeMode")));
      this.synchPanel.Location = ((System.Drawing.Point)(resources.GetObject("synchPanel.Location")));
      this.synchPanel.Name = "synchPanel";
      this.synchPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("synchPanel.RightToLeft")));
      this.synchPanel.Size = ((System.Drawing.Size)(resources.GetObject("synchPanel.Size")));
      this.synchPanel.TabIndex = ((int)(resources.GetObject("synchPanel.TabIndex")));
      this.synchPanel.Text = resources.GetString("synchPanel.Text");
      this.synchPanel.Visible = ((bool)(resources.GetObject("synchPanel.Visible")));
      // 
      // folderSyncLabel
      // 
      this.folderSyncLabel.AccessibleDescription = ((string)(resources.GetObject("folderSyncLabel.AccessibleDescription")));
      this.folderSyncLabel.AccessibleName = ((string)(resources.GetObject("folderSyncLabel.AccessibleName")));
      this.folderSyncLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("folderSyncLabel.Anchor")));
      this.folderSyncLabel.AutoSize = ((bool)(resources.GetObject("folderSyncLabel.AutoSize")));
      this.folderSyncLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("folderSyncLabel.Dock")));
      this.folderSyncLabel.Enabled = ((bool)(resources.GetObject("folderSyncLabel.Enabled")));
      this.folderSyncLabel.Font = ((System.Drawing.Font)(resources.GetObject("folderSyncLabel.Font")));
      this.folderSyncLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.folderSyncLabel.Image = ((System.Drawing.Image)(resources.GetObject("folderSyncLabel.Image")));
      this.folderSyncLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderSyncLabel.ImageAlign")));
      this.folderSyncLabel.ImageIndex = ((int)(resources.GetObject("folderSyncLabel.ImageIndex")));
      this.folderSyncLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("folderSyncLabel.ImeMode")));
      this.folderSyncLabel.Location = ((System.Drawing.Point)(resources.GetObject("folderSyncLabel.Location")));
      this.folderSyncLabel.Name = "folderSyncLabel";
      this.folderSyncLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("folderSyncLabel.RightToLeft")));
      this.folderSyncLabel.Size = ((System.Drawing.Size)(resources.GetObject("folderSyncLabel.Size")));
      this.folderSyncLabel.TabIndex = ((int)(resources.GetObject("folderSyncLabel.TabIndex")));
      this.folderSyncLabel.Text = resources.GetString("folderSyncLabel.Text");
      this.folderSyncLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderSyncLabel.TextAlign")));
      this.folderSyncLabel.Visible = ((bool)(resources.GetObject("folderSyncLabel.Visible")));
      // 
      // backupStatsLabel
      // 
      this.backupStatsLabel.AccessibleDescription = ((string)(resources.GetObject("backupStatsLabel.AccessibleDescription")));
      this.backupStatsLabel.AccessibleName = ((string)(resources.GetObject("backupStatsLabel.AccessibleName")));
      this.backupStatsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("backupStatsLabel.Anchor")));
      this.backupStatsLabel.AutoSize = ((bool)(resources.GetObject("backupStatsLabel.AutoSize")));
      this.backupStatsLabel.BackColor = System.Drawing.Color.Transparent;
      this.backupStatsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("backupStatsLabel.Dock")));
      this.backupStatsLabel.Enabled = ((bool)(resources.GetObject("backupStatsLabel.Enabled")));
      this.backupStatsLabel.Font = ((System.Drawing.Font)(resources.GetObject("backupStatsLabel.Font")));
      this.backupStatsLabel.Image = ((System.Drawing.Image)(resources.GetObject("backupStatsLabel.Image")));
      this.backupStatsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("backupStatsLabel.ImageAlign")));
      this.backupStatsLabel.ImageIndex = ((int)(resources.GetObject("backupStatsLabel.ImageIndex")));
      this.backupStatsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("backupStatsLabel.ImeMode")));
      this.backupStatsLabel.Location = ((System.Drawing.Point)(resources.GetObject("backupStatsLabel.Location")));
      this.backupStatsLabel.Name = "backupStatsLabel";
      this.backupStatsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("backupStatsLabel.RightToLeft")));
      this.backupStatsLabel.Size = ((System.Drawing.Size)(resources.GetObject("backupStatsLabel.Size")));
      this.backupStatsLabel.TabIndex = ((int)(resources.GetObject("backupStatsLabel.TabIndex")));
      this.backupStatsLabel.Text = resources.GetString("backupStatsLabel.Text");
      this.backupStatsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("backupStatsLabel.TextAlign")));
      this.backupStatsLabel.Visible = ((bool)(resources.GetObject("backupStatsLabel.Visible")));
      // 
      // alertsTitleLabel
      // 
      this.alertsTitleLabel.AccessibleDescription = ((string)(resources.GetObject("alertsTitleLabel.AccessibleDescription")));
      this.alertsTitleLabel.AccessibleName = ((string)(resources.GetObject("alertsTitleLabel.AccessibleName")));
      this.alertsTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("alertsTitleLabel.Anchor")));
      this.alertsTitleLabel.AutoSize = ((bool)(resources.GetObject("alertsTitleLabel.AutoSize")));
      this.alertsTitleLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("alertsTitleLabel.Dock")));
      this.alertsTitleLabel.Enabled = ((bool)(resources.GetObject("alertsTitleLabel.Enabled")));
      this.alertsTitleLabel.Font = ((System.Drawing.Font)(resources.GetObject("alertsTitleLabel.Font")));
      this.alertsTitleLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.alertsTitleLabel.Image = ((System.Drawing.Image)(resources.GetObject("alertsTitleLabel.Image")));
      this.alertsTitleLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("alertsTitleLabel.ImageAlign")));
      this.alertsTitleLabel.ImageIndex = ((int)(resources.GetObject("alertsTitleLabel.ImageIndex")));
      this.alertsTitleLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("alertsTitleLabel.ImeMode")));
      this.alertsTitleLabel.Location = ((System.Drawing.Point)(resources.GetObject("alertsTitleLabel.Location")));
      this.alertsTitleLabel.Name = "alertsTitleLabel";
      this.alertsTitleLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("alertsTitleLabel.RightToLeft")));
      this.alertsTitleLabel.Size = ((System.Drawing.Size)(resources.GetObject("alertsTitleLabel.Size")));
      this.alertsTitleLabel.TabIndex = ((int)(resources.GetObject("alertsTitleLabel.TabIndex")));
      this.alertsTitleLabel.Text = resources.GetString("alertsTitleLabel.Text");
      this.alertsTitleLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("alertsTitleLabel.TextAlign")));
      this.alertsTitleLabel.Visible = ((bool)(resources.GetObject("alertsTitleLabel.Visible")));
      // 
      // noAlertsPanel
      // 
      this.noAlertsPanel.AccessibleDescription = ((string)(resources.GetObject("noAlertsPanel.AccessibleDescription")));
      this.noAlertsPanel.AccessibleName = ((string)(resources.GetObject("noAlertsPanel.AccessibleName")));
      this.noAlertsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noAlertsPanel.Anchor")));
      this.noAlertsPanel.AutoScroll = ((bool)(resources.GetObject("noAlertsPanel.AutoScroll")));
      this.noAlertsPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("noAlertsPanel.AutoScrollMargin")));
      this.noAlertsPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("noAlertsPanel.AutoScrollMinSize")));
      this.noAlertsPanel.BackColor = System.Drawing.Color.Transparent;
      this.noAlertsPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("noAlertsPanel.BackgroundImage")));
      this.noAlertsPanel.Controls.Add(this.noAlertsLabel);
      this.noAlertsPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noAlertsPanel.Dock")));
      this.noAlertsPanel.Enabled = ((bool)(resources.GetObject("noAlertsPanel.Enabled")));
      this.noAlertsPanel.Font = ((System.Drawing.Font)(resources.GetObject("noAlertsPanel.Font")));
      this.noAlertsPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noAlertsPanel.ImeMode")));
      this.noAlertsPanel.Location = ((System.Drawing.Point)(resources.GetObject("noAlertsPanel.Location")));
      this.noAlertsPanel.Name = "noAlertsPanel";
      this.noAlertsPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noAlertsPanel.RightToLeft")));
      this.noAlertsPanel.Size = ((System.Drawing.Size)(resources.GetObject("noAlertsPanel.Size")));
      this.noAlertsPanel.TabIndex = ((int)(resources.GetObject("noAlertsPanel.TabIndex")));
      this.noAlertsPanel.Text = resources.GetString("noAlertsPanel.Text");
      this.noAlertsPanel.Visible = ((bool)(resources.GetObject("noAlertsPanel.Visible")));
      // 
      // noAlertsLabel
      // 
      this.noAlertsLabel.AccessibleDescription = ((string)(resources.GetObject("noAlertsLabel.AccessibleDescription")));
      this.noAlertsLabel.AccessibleName = ((string)(resources.GetObject("noAlertsLabel.AccessibleName")));
      this.noAlertsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noAlertsLabel.Anchor")));
      this.noAlertsLabel.AutoSize = ((bool)(resources.GetObject("noAlertsLabel.AutoSize")));
      this.noAlertsLabel.BackColor = System.Drawing.Color.Transparent;
      this.noAlertsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noAlertsLabel.Dock")));
      this.noAlertsLabel.Enabled = ((bool)(resources.GetObject("noAlertsLabel.Enabled")));
      this.noAlertsLabel.Font = ((System.Drawing.Font)(resources.GetObject("noAlertsLabel.Font")));
      this.noAlertsLabel.Image = ((System.Drawing.Image)(resources.GetObject("noAlertsLabel.Image")));
      this.noAlertsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noAlertsLabel.ImageAlign")));
      this.noAlertsLabel.ImageIndex = ((int)(resources.GetObject("noAlertsLabel.ImageIndex")));
      this.noAlertsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noAlertsLabel.ImeMode")));
      this.noAlertsLabel.Location = ((System.Drawing.Point)(resources.GetObject("noAlertsLabel.Location")));
      this.noAlertsLabel.Name = "noAlertsLabel";
      this.noAlertsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noAlertsLabel.RightToLeft")));
      this.noAlertsLabel.Size = ((System.Drawing.Size)(resources.GetObject("noAlertsLabel.Size")));
      this.noAlertsLabel.TabIndex = ((int)(resources.GetObject("noAlertsLabel.TabIndex")));
      this.noAlertsLabel.Text = resources.GetString("noAlertsLabel.Text");
      this.noAlertsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noAlertsLabel.TextAlign")));
      this.noAlertsLabel.Visible = ((bool)(resources.GetObject("noAlertsLabel.Visible")));
      // 
      // RenbelixPanel
      // 
      this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
      this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.noAlertsPanel);
      this.Controls.Add(this.synchPanel);
      this.Controls.Add(this.backupPanel);
      this.DockPadding.All = 4;
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "RenbelixPanel";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.SelectedSnapshot = new System.WeakReference[0];
      this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.Title = "Renbelix Personal Server";
      ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
      this.backupPanel.ResumeLayout(false);
      this.synchPanel.ResumeLayout(false);
      this.noAlertsPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }

  }
}
