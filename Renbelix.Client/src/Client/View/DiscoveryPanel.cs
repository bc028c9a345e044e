/*
 * Shows the connection state of the attached discovery node as one of six message panels, or as
 * the appliance grid when several appliances were found. The node's "State" and "Progress"
 * property changes arrive through OnPropertyChanged and call UpdateData and UpdateProgress.
 * UpdateData moves itself onto the UI thread, fills that state's labels and calls SelectPanel,
 * which hides the old panel and shows the new one. Task commands and link clicks call back into
 * the node to rescan, retry, disconnect, upgrade or apply a licence key. Configuring an appliance
 * opens a dialog whose callback, TargetInfoReceived, sends the edited info and then blocks until
 * OnDiscoverResponse signals the shared event or the timeout passes.
 */
using System;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Client.Forms;
using Renbelix.Client.Forms.Wizard.Controls;
using Renbelix.Client.Util;
using Renbelix.Core.Server;
using static Renbelix.Core.Invoker;
using Renbelix.Core;
using Renbelix.Res;

namespace Renbelix.Client.View
{
	/// <summary>
	/// A grid panel that swaps a message panel in and out according to the discovery node's state;
	/// Attach must run before any state handling, since every method reads the node through
	/// DiscoveryNode.
	/// </summary>
	public class DiscoveryPanel : GridPanel
    {
        private System.Windows.Forms.Panel helpLinkPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel seperatorPanel;
        private System.Windows.Forms.Button licenseOKButton;
        private System.Windows.Forms.LinkLabel licenseHelpLink;
        private LicenseKeyControl licenseKeyControl;

        /// <summary>
        /// Holds the error text most recently written to the event log. It starts empty, and the
        /// Connected state clears it again.
        /// </summary>
        private string lastConnectError = String.Empty;

        /// <summary>
        /// This copy is the only source of the placeholders, because after the first String.Format
        /// the label's own Text no longer contains them.
        /// </summary>
        private string upgradeLabelFormat;

        private System.Windows.Forms.Panel progressPanel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label progressWaitLabel;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Panel multiplePanel;
        private System.Windows.Forms.Panel licensePanel;
        private System.Windows.Forms.Label licenseLabel;
        private System.Windows.Forms.Panel notDetectedPanel;
        private System.Windows.Forms.Label notDetectedLabel;
        private System.Windows.Forms.Label notDetectedWelcomeLabel;
        private System.Windows.Forms.LinkLabel notDetectedRetryLink;
        private System.Windows.Forms.Label notDetectedRetryLabel;
        private System.Windows.Forms.Label multipleLabel;
        private System.Windows.Forms.Label licenseWelcomeLabel;
        private System.Windows.Forms.Label multipleWelcomeLabel;
        private System.Windows.Forms.Panel errorPanel;
        private System.Windows.Forms.LinkLabel errorHelpLink;
        private System.Windows.Forms.Label errorWelcomeLabel;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.Label errorRetryLabel;
        private System.Windows.Forms.LinkLabel errorRetryLink;
        private System.Windows.Forms.LinkLabel notDetectedFirewallLink;
        private System.Windows.Forms.LinkLabel notDetectedHelpLink;
        private System.Windows.Forms.LinkLabel upgradeHelpLink;
        private System.Windows.Forms.LinkLabel upgradeNowLink;
        private System.Windows.Forms.Label upgradeLabel;
        private System.Windows.Forms.Label upgradeWelcomeLabel;
        private System.Windows.Forms.Panel upgradePanel;
        /// <summary>
        /// Ticks every 2000 ms. It is enabled in Attach and disabled in Detach, so it runs only
        /// while a node is attached.
        /// </summary>
        private System.Windows.Forms.Timer consistencyCheckTimer;
        private System.Windows.Forms.Panel firewallPanel;
		private System.Windows.Forms.LinkLabel zoneAlarmLink;
		private System.Windows.Forms.Label multipleWelcome;
        /// <summary>
        /// The message panel now shown, or null before the first SelectPanel call. It is compared
        /// by reference to skip re-selecting the same panel.
        /// </summary>
        private System.Windows.Forms.Panel currentPanel = null;

		/// <summary>
		/// Created on the first firewall link click and reused on later clicks until Detach closes
		/// and releases it.
		/// </summary>
		private Renbelix.Client.Forms.FirewallDlg firewallDlg = null;

        /// <summary>
        /// Signaled when the appliance acknowledges a configuration update.
        /// </summary>
        private System.Threading.AutoResetEvent infoAcknowledged = null;

        /// <summary>
        /// The designer container that owns the timer, so disposing it also stops and releases the
        /// timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the designer controls, sets the default grid columns and subscribes to key
		/// validity changes before the template is captured.
		/// </summary>
		public DiscoveryPanel()
        {
            InitializeComponent();

            // The four-column default. Attach replaces it with a five-column set in developer
            // mode.
            Columns = new String[] { "DisplayName", "IPAddressString", "LicenseStatusString", "Discovered" };

            // Each validity change of the key control runs LicenseKeyValidChange, which enables or
            // disables the OK button.
            licenseKeyControl.changeEvent += new LicenseKeyControl.LicenseKeyValidChangeEventHandler(LicenseKeyValidChange);
            licenseKeyControl.InitialFocusControl.Focus();

            // The designer text of upgradeLabel is kept as a format template before SelectPanel
            // overwrites it. It is used with four arguments, {0} to {3}.
            this.upgradeLabelFormat = this.upgradeLabel.Text;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if( components != null )
                {
                    // Disposing the container also disposes the timer that was created with it.
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
		
		/// <summary>
		/// Handles activation of a grid row's node.
		/// </summary>
		protected override void OnNodeActivated(ENode node)
        {
            ApplianceNode child = node as ApplianceNode;
            if (child != null)
            {
                // Activating an appliance row in the grid selects that appliance. Other node types
                // are ignored.
                DiscoveryNode.SelectAppliance(child);
            }
        }

        /// <summary>
        /// The isPulse flag is not read, so pulsed values are handled exactly like real changes.
        /// Attach relies on this to refresh the view.
        /// </summary>
        protected override void OnPropertyChanged(ENode node, String property, Object newValue, Boolean isPulse)
        {
            // Changes from other nodes are ignored. Only this panel's own DiscoveryNode drives
            // what is shown.
            if (node != Node)
            {
                return;
            }
            switch (property)
            {
                // Every state change rebuilds the panel and then refreshes the task context.
                case "State": UpdateData(); return;
                // A progress change only updates the number shown by the current state's control;
                // it never switches panels.
                case "Progress": UpdateProgress(); return;
            }
        }

        public override void Attach(ENode node)
        {
            // Developer mode is read from the root of the node being attached.
            RootNode rootNode = RootNode.Of(node);
            if (rootNode.DeveloperMode)
            {
                // The columns must be set before base.Attach so the grid is built with the extra
                // SerialNumber column in developer mode.
                Columns = new String[] { "DisplayName", "IPAddressString", "SerialNumber", "LicenseStatusString", "Discovered" };
            }

            base.Attach(node);
            // Starts the timer only after base.Attach has bound the node.
            consistencyCheckTimer.Enabled = true;
            if (node != null)
            {
                // Pulsing resends the node's current property values. OnPropertyChanged then
                // selects the right panel for the present state straight away, without waiting for
                // the next change.
                node.PulseEvents();
            }            
            // Puts the cursor in the key entry, so a licence key can be typed at once if the
            // licence panel is shown.
            licenseKeyControl.InitialFocusControl.Focus();
        }
        /// <summary>
        /// Reverses Attach: it stops the timer first and releases the firewall dialog while Node is
        /// still set.
        /// </summary>
        public override void Detach()
        {
            consistencyCheckTimer.Enabled = false;
            // The firewall dialog is closed and released when the panel detaches. A later click
            // then creates a fresh dialog for the next node.
            if( ( Node != null ) && ( firewallDlg != null ) )
            {
                firewallDlg.Close();
                firewallDlg.Dispose();
                firewallDlg = null;
            }
            // base.Detach runs last, because the dialog check above reads Node.
            base.Detach();
        }
        /// <summary>
        /// Maps a task element name to its state. Any case that breaks out, or any name not listed,
        /// falls through to base.QueryContext.
        /// </summary>
        public override TaskState QueryContext(String element)
        {
            switch (element)
            {
                // The welcome item is always marked selected while this panel is active.
                case "welcomeDiscovery": return TaskState.Selected;
                case "renbelixGroup":
                case "renbelixRescan":
                    // Rescanning is disabled while a licence key is being requested.
                    if( DiscoveryNode.State == ConnectState.License )
                    {
                        return TaskState.Disabled;
                    }
                    return TaskState.Normal;
                case "renbelixConfigure":
                    // Configure is offered only when an appliance is selected, because
                    // ConfigureAppliance reads the selected appliance's info.
                    if( DiscoveryNode.Selected != null )
                    {
                        return TaskState.Normal;
                    }
                    // Without a selected appliance, the base class decides the Configure state.
                    break;
                case "supportDisconnect":
                    if (RootNode.DeveloperMode)
                    {
                        // In developer mode, disconnect is allowed in every state except when no
                        // appliance was detected or several are awaiting a choice.
                        switch (DiscoveryNode.State)
                        {
                            case ConnectState.NoDetect:
                            case ConnectState.Multiple:
                                return TaskState.Disabled;
                        }
                        return TaskState.Normal;
                    }
                    // Outside developer mode, the base class decides the disconnect state.
                    break;
            }
            return base.QueryContext(element);
        }
        /// <summary>
        /// Both "renbelixRescan" and "viewRefresh" start a new scan. Any other command not handled
        /// here goes to the base class.
        /// </summary>
        public override void ExecuteCommand(String command)
        {
            if( ( command == "renbelixRescan" ) || ( command == "viewRefresh" ) )
            {
                DiscoveryNode.Rescan();
            }
            else if (command == "supportDisconnect")
            {
                // Selecting null drops the current appliance.
                DiscoveryNode.SelectAppliance(null);
            }
            else if (command == "renbelixConfigure")
            {
                // Reads the selected appliance without a null check. It relies on QueryContext
                // having disabled Configure when nothing is selected.
                this.ConfigureAppliance();
            }
            else
            {
                base.ExecuteCommand(command);
            }
        }

        // =========================================
        // Public interface
        // =========================================
        public DiscoveryNode DiscoveryNode{ get{ return (DiscoveryNode)Node; } }
        
        /// <summary>
        /// Passes straight through to the key control, so the value read here is whatever the user
        /// has typed.
        /// </summary>
        public String License
        {
            set { this.licenseKeyControl.License = value; } 
            get { return this.licenseKeyControl.License; } 
        }

        // =========================================
        // Helper methods
        // =========================================
        private Boolean OnDiscoverResponse(SlurpeeInfo info)
        {
            // Only a message type exactly equal to "ispiri-response" counts as an acknowledgement.
            // The comparison is ordinal and case-sensitive.
            Boolean isAck = info.MessageType.Equals("ispiri-response");

            //  Set the autoresetevent for the thread waiting on this response
            if (info != null && infoAcknowledged != null && isAck == true)
            {
                // The event is auto-reset, so one Set releases one waiting WaitOne in
                // TargetInfoReceived and then the event closes again.
                infoAcknowledged.Set();
            }
            //  Return a value indicating whether this response is an acknowledgement.
            return isAck;
        }

        /// <summary>
        /// Callback for ConfigureDlg. It registers a receiver, creates the wait event, sends the
        /// info, waits up to the given number of seconds, posts a success or failure alert and
        /// returns whether the appliance acknowledged.
        /// </summary>
        private Boolean TargetInfoReceived(SlurpeeInfo info, int seconds)
        {
            // The receiver is registered on the root's discovery node, keyed by the appliance
            // serial taken from the info.
            DiscoveryNode DN = RootNode.DiscoveryNode;
            // The receiver is registered under the appliance serial before the configuration is
            // sent, so a reply from that appliance can reach OnDiscoverResponse.
            DN.RegisterReceiver(new DiscoveryNode.ResponseReceiver(OnDiscoverResponse), info.Serial);

            //  Create our event object to wait for a response event signaling that we got our response packet.
            infoAcknowledged = new System.Threading.AutoResetEvent(false);
            
            // Send the target information packet to the target Renbelix appliance.
            Tracer.FormatIf(Tracer.DISCOVERY, "Discovery: Requesting configuration update.\nConfiguration\n{0}", info.ToString());
            // The event already exists at this point, so a reply that arrives right after the send
            // still has an event to signal.
            DiscoveryNode.Configure(info);

            // Wait until we hear back from the target appliance confirming our configuration suggestion.
            Boolean configSuccesfull = true;
            if (infoAcknowledged != null)
            {
                // This blocks the calling thread for up to the given number of seconds. For
                // example, 30 gives a TimeSpan of 0:00:30. It returns false if OnDiscoverResponse
                // did not signal the event before the timeout.
                configSuccesfull = infoAcknowledged.WaitOne(new System.TimeSpan(0, 0, seconds), false);
            }
            if (configSuccesfull == true)
            {
                // We got our confirmation, so alert to success.
                RootNode.PostAlert("RenbelixPanel.Configured",info.HumanName);
                // We're good now that we've hit a response.
                this.Title = info.HumanName;
                // On success the panel title also takes the appliance's human-readable name, as
                // the line above sets it.
                Tracer.FormatIf(Tracer.DISCOVERY, "Reconfiguration acknowledged.  Configuration:\n{0}", info.ToString());
            }
            else
            {
                // We didn't get confirmation back, so fail.
                Tracer.TraceIf(Tracer.DISCOVERY, "Reconfiguration confirmation not acknowledged");
                // Both outcomes post an alert with the appliance's human name, so the user is told
                // either way.
                RootNode.PostAlert("RenbelixPanel.NotConfigured", info.HumanName);
            }
            // The result goes back to ConfigureDlg, which called this method.
            return configSuccesfull;
        }

        /// <summary>
        /// Opens the configuration dialog modelessly with Show, so this method returns before any
        /// editing or sending happens.
        /// </summary>
        private void ConfigureAppliance()
        {
            // TargetInfoReceived is passed as the callback that sends the edited info and waits
            // for the appliance's acknowledgement.
            ConfigureDlg ccd = new ConfigureDlg(false,TargetInfoReceived);
            // The dialog edits a clone of the selected appliance's info. The appliance's own info
            // object is not changed by editing alone.
            ccd.Info = this.DiscoveryNode.Selected.Renbelix.Info.Clone();
            // The dialog itself calls TargetInfoReceived, which blocks the thread that calls it
            // while waiting for the acknowledgement.
            ccd.Show();            
        }

        /// <summary>
        /// ProgressBar.Value throws if the number lies outside the bar's Minimum to Maximum range,
        /// so DiscoveryNode.Progress must stay within it in the Connecting and Discovering states.
        /// </summary>
        private void UpdateProgress()
        {
            // Progress is written only to the control that the current state's panel shows. In the
            // error and not-detected states it fills the retry template rather than the progress
            // bar.
            switch (DiscoveryNode.State)
            {
                case ConnectState.ConnectError: errorRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress); return;
                case ConnectState.Connecting: progressBar.Value = DiscoveryNode.Progress; return;
                case ConnectState.Discovering: progressBar.Value = DiscoveryNode.Progress; return;
                case ConnectState.NoDetect: notDetectedRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress); return;
                case ConnectState.NoSelect: notDetectedRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress); return;
                // In the Connected, License, Multiple and Validating states, progress changes are
                // ignored.
                default: return;
            }
        }

        /// <summary>
        /// Turns the node's state into the visible panel and its texts, and then refreshes the task
        /// context.
        /// </summary>
        private void UpdateData()
        {
            // State changes can be reported off the UI thread. This re-posts the call to the
            // control's thread, because the panels and labels below may only be touched there.
            if (InvokeRequired)
            {
                // BeginInvoke posts the call without waiting, so the caller returns before the
                // panel has changed.
                this.BeginInvoke(new V(this.UpdateData));
                return;
            }
            switch (DiscoveryNode.State)
            {
                case ConnectState.Connected:
                {
                        // Connected selects no panel; the panel shown before stays in place, and
                        // only the remembered error text is cleared.
                        lastConnectError = String.Empty;
                        break;
                }
                case ConnectState.ConnectError:
                {
                        // LastError may be null. Both the VersionError test and the logging check
                        // allow for that.
                        String lastError = DiscoveryNode.LastError;
                        // A connect error whose text contains "VersionError" shows the upgrade
                        // panel instead of the generic error panel. In that case nothing is
                        // logged.
                        if( ( lastError != null ) && ( lastError.IndexOf( "VersionError") >= 0 ) )
                        {
                            // The upgrade path leaves lastConnectError unchanged, so a later
                            // generic error is still compared against the text last logged.
                            this.SelectPanel(upgradePanel);
                        }
                        else
                        {
                            // The retry label is filled here as well as in UpdateProgress, so it
                            // is current when the panel first appears.
                            errorLabel.Text = Resources.GetString("DiscoveryPanel.ErrorTemplate");
                            errorRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress);
                            this.SelectPanel(errorPanel);

                            // The event log gets one entry per distinct error text. Repeated
                            // updates with the same error are not logged again. Reaching Connected
                            // resets the remembered text, so the same error is logged again after
                            // a successful connection.
                            if (lastConnectError != lastError)
                            {
                                // For example, errors "A", "A", "B", "A" produce three log
                                // entries: the second "A" is skipped, and the last "A" differs
                                // from the remembered "B".
                                Engine.GetEngine().LogEvent(Engine.LogType.Info, "DiscoveryPanel.UpdateData ConnectState.ConnectError " + errorLabel.Text, lastError);
                                lastConnectError = lastError;
                            }
                        }
                        break;
                }
                case ConnectState.Connecting:
                {
                    progressLabel.Text = Resources.GetString("DiscoveryPanel.ConnectingProgress");
                    // The bar is made visible again because the Validating state hides it.
                    progressBar.Visible = true;
                    progressBar.Value = DiscoveryNode.Progress;
                    this.SelectPanel(progressPanel);
                    break;
                }
                case ConnectState.Discovering:
                {
                    progressBar.Visible = true;
                    progressLabel.Text = Resources.GetString("DiscoveryPanel.DiscoveringProgress");
                    progressBar.Value = DiscoveryNode.Progress;
                    this.SelectPanel(progressPanel);
                    break;
                }
                case ConnectState.License:
                {
                    // The licence panel holds the key entry and the OK button. Rescanning is
                    // disabled while it is shown.
                    SelectPanel(licensePanel);
                    break;
                }
                case ConnectState.Multiple:
                {
                    // The multiple panel sits above the grid, which SelectPanel shows so the user
                    // can pick an appliance.
                    SelectPanel(multiplePanel);
                    break;
                }
                case ConnectState.NoDetect:
                {
                    notDetectedLabel.Text = Resources.GetString("DiscoveryPanel.NoSelectNoDetect");
                    notDetectedRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress);
                    // The firewall help link appears only when CheckXPFirewall returns true.
                    this.notDetectedFirewallLink.Visible = DiscoveryNode.CheckXPFirewall();
	                // The ZoneAlarm link appears when the check returns non-null. That same value
	                // is then substituted into the link text.
	                this.zoneAlarmLink.Visible = DiscoveryNode.CheckZoneAlarmFirewall() != null;
	                // Formatting happens only while the text still holds a "{0}" placeholder.
	                // After the first substitution the placeholder is gone, so later passes leave
	                // the text as it is.
	                if (this.zoneAlarmLink.Visible && this.zoneAlarmLink.Text.IndexOf("{0}") >= 0)
	                {
	                    this.zoneAlarmLink.Text = String.Format(this.zoneAlarmLink.Text, DiscoveryNode.CheckZoneAlarmFirewall());
	                    // The link area is reset to the whole new text because substitution
	                    // changes its length. With the old area, part of the text would not be
	                    // clickable, or the area would fall outside the text.
	                    this.zoneAlarmLink.LinkArea = new LinkArea(0, this.zoneAlarmLink.Text.Length);
	                }
                    // The panel is selected after its texts and links are set.
                    this.SelectPanel(notDetectedPanel);
                    break;
                }
                // NoSelect sets up the not-detected panel exactly as NoDetect does. A change to
                // one case must be made in the other as well.
                case ConnectState.NoSelect:
                {
                    notDetectedLabel.Text = Resources.GetString("DiscoveryPanel.NoSelectNoDetect");
                    notDetectedRetryLabel.Text = Resources.Format("DiscoveryPanel.RetryTemplate", DiscoveryNode.Progress);
                    this.notDetectedFirewallLink.Visible = DiscoveryNode.CheckXPFirewall();
	                this.zoneAlarmLink.Visible = DiscoveryNode.CheckZoneAlarmFirewall() != null;
	                if (this.zoneAlarmLink.Visible && this.zoneAlarmLink.Text.IndexOf("{0}") >= 0)
	                {
	                    this.zoneAlarmLink.Text = String.Format(this.zoneAlarmLink.Text, DiscoveryNode.CheckZoneAlarmFirewall());
	                    this.zoneAlarmLink.LinkArea = new LinkArea(0, this.zoneAlarmLink.Text.Length);
	                }
                    this.SelectPanel(notDetectedPanel);
                    break;
                }
                // Validating reuses the progress panel with its own label text.
                case ConnectState.Validating:
                {
                        // The bar is hidden during licence validation, so only the label shows
                        // that work is in progress.
                        progressBar.Visible = false;
                        // The label text changes on each entry to Validating, even if the progress
                        // panel is already current.
                        progressLabel.Text = Resources.GetString("DiscoveryPanel.LicenseProgress");
                        this.SelectPanel(progressPanel);
                        break;
                }
            }
            // Task states depend on DiscoveryNode.State, so the context is refreshed after every
            // state change.
            this.OnContextChange();
        }
        /// <summary>
        /// Keeps only one message panel visible. It hides the old panel, records the new one, docks
        /// it, fills the upgrade text when needed and shows the new panel last.
        /// </summary>
        private void SelectPanel( Panel panel )
        {
            // Re-selecting the visible panel returns at once. It is not re-docked, and the upgrade
            // text is not rebuilt.
            if (panel == currentPanel)
                return;
            if (currentPanel != null)
                currentPanel.Visible = false;
            currentPanel = panel;
            // With several appliances found, the message panel is docked at the top and the grid
            // is shown and brought to the front. This lets the user pick an appliance from the
            // list below the message.
            if (panel == multiplePanel)
            {
                panel.Dock = DockStyle.Top;
                // Here the grid stays visible, in contrast to every other panel.
                ViewList = true;
                Grid.BringToFront();
            }
            else
            { 
                // Every other panel fills the view, and the appliance list is hidden.
                panel.Dock = DockStyle.Fill; 
                ViewList = false; 
            }
            if (panel == upgradePanel)
            {
                String URL = null;
                if (this.DiscoveryNode != null)
                { 
	                // With no node, URL stays null and the link keeps its previous enabled and
	                // visible state.
	                URL = this.DiscoveryNode.UpgradeManager.UpgradeURL;
                    // A URL that is null, empty or only whitespace hides and disables the upgrade
                    // link.
                    this.upgradeNowLink.Enabled = (URL != null && URL.Trim().Length > 0);
                    this.upgradeNowLink.Visible = this.upgradeNowLink.Enabled;
                }
                // "Unknown" is shown when there is no node or no selected appliance.
                String applianceString = "Unknown";
                String versionInfo = "Unknown";
                String extraInfo = "";
				if (this.DiscoveryNode != null && this.DiscoveryNode.Selected != null)
                {
                    applianceString = this.DiscoveryNode.Selected.DisplayName;
                    versionInfo = this.DiscoveryNode.Selected.Renbelix.Info.ProtocolVersion;
                }

                // The same URL test chooses which extra note goes into argument {3}.
                if (URL != null && URL.Trim().Length > 0)
                {
                    extraInfo = Resources.GetString("Discovery.UpdateRequired.Extra.FortyUpgradeAvailable");
                }
                else
                {
                    extraInfo = Resources.GetString("Discovery.UpdateRequired.Extra.NoFortyUpgradeAvailable");
                }

                // Argument {3} starts with two line breaks, so the extra upgrade note appears as a
                // separate paragraph after the version details.
                this.upgradeLabel.Text = String.Format(this.upgradeLabelFormat, GUIUtil.EricsFriendlyVersionString(Application.ProductVersion), applianceString, versionInfo, "\r\n\r\n" + extraInfo);
			}
            // Showing the panel last means it appears already docked and with its text filled in.
            panel.Visible = true;
        }
        private void LicenseCheck()
        {
            this.licenseOKButton.Enabled = (this.License.Length == 25);
        }

		private void consistencyCheckTimer_Tick(object sender, System.EventArgs e)
		{
		}

        // =========================================
        // Event handlers
        // =========================================
        private void LicenseKeyValidChange(object sender)
        {
            // The cast relies on this handler being subscribed only to licenseKeyControl, in the
            // constructor.
            LicenseKeyControl license = (LicenseKeyControl)sender;
            // The OK button follows the key control's own validity check each time the key
            // changes.
            this.licenseOKButton.Enabled = license.isValid;
        }
        
		private void notDetectedRetryLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            // From the not-detected panel, retrying starts a whole new scan.
            DiscoveryNode.Rescan();
        }
        private void errorRetryLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // From the error panel, retrying reconnects instead of rescanning.
            DiscoveryNode.RetryConnect();
        }
        private void licenseOKButton_Click(object sender, System.EventArgs e)
		{
			// On success this handler does nothing further. Only a rejected key shows the warning
			// below.
			if (! this.DiscoveryNode.ApplyLicenseKey(this.License) )
			{
				MessageBox.Show(this, Resources.GetString("Security.InvalidLicenseKeyText"), Resources.GetString("Security.InvalidLicenseKeyTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// After a rejected key, focus returns to the key entry so the user can correct it
				// at once.
				this.licenseKeyControl.InitialFocusControl.Focus();
			}
		}

		private void notDetectedFirewallLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Show the firewall help panel.
			if( this.firewallDlg == null )
			{
				// The dialog is built for the node that is attached when the link is first
				// clicked.
				this.firewallDlg = new Renbelix.Client.Forms.FirewallDlg( this.DiscoveryNode );
			}
			this.firewallDlg.Show();
			// Setting TopMost to true and then straight back to false raises a dialog that is
			// already open above other windows, without leaving it pinned on top.
			this.firewallDlg.TopMost = true;
			// Clearing TopMost again lets the dialog drop behind other windows normally once the
			// user moves on.
			this.firewallDlg.TopMost = false;
		}

		private void zoneAlarmLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Each help link opens the help topic named by its string key.
			Renbelix.Res.Resources.LaunchHelp( "ZoneAlarm" );
		}

		private void upgradeNowLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Starts the upgrade through the node. The link is enabled only when an upgrade URL is
			// present.
			this.DiscoveryNode.DoUpgrade();
		}

		private void upgradeHelpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Renbelix.Res.Resources.LaunchHelp( "upgrade" );
		}

		private void notDetectedHelpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Renbelix.Res.Resources.LaunchHelp( "discovery" );
		}

		private void licenseHelpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Renbelix.Res.Resources.LaunchHelp( "license" );
		}

		private void errorHelpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Renbelix.Res.Resources.LaunchHelp( "connectError" );
		}
        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiscoveryPanel));
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressLabel = new System.Windows.Forms.Label();
            this.progressWaitLabel = new System.Windows.Forms.Label();
            this.notDetectedPanel = new System.Windows.Forms.Panel();
            this.firewallPanel = new System.Windows.Forms.Panel();
            this.helpLinkPanel = new System.Windows.Forms.Panel();
            this.notDetectedHelpLink = new System.Windows.Forms.LinkLabel();
            this.zoneAlarmLink = new System.Windows.Forms.LinkLabel();
            this.notDetectedFirewallLink = new System.Windows.Forms.LinkLabel();
            this.notDetectedRetryLink = new System.Windows.Forms.LinkLabel();
            this.notDetectedRetryLabel = new System.Windows.Forms.Label();
            this.notDetectedLabel = new System.Windows.Forms.Label();
            this.notDetectedWelcomeLabel = new System.Windows.Forms.Label();
            this.multiplePanel = new System.Windows.Forms.Panel();
            this.multipleWelcomeLabel = new System.Windows.Forms.Label();
            this.multipleLabel = new System.Windows.Forms.Label();
            this.multipleWelcome = new System.Windows.Forms.Label();
            this.licensePanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.seperatorPanel = new System.Windows.Forms.Panel();
            this.licenseOKButton = new System.Windows.Forms.Button();
            this.licenseHelpLink = new System.Windows.Forms.LinkLabel();
            this.licenseKeyControl = new Renbelix.Client.Forms.Wizard.Controls.LicenseKeyControl();
            this.licenseWelcomeLabel = new System.Windows.Forms.Label();
            this.licenseLabel = new System.Windows.Forms.Label();
            this.upgradePanel = new System.Windows.Forms.Panel();
            this.upgradeHelpLink = new System.Windows.Forms.LinkLabel();
            this.upgradeNowLink = new System.Windows.Forms.LinkLabel();
            this.upgradeLabel = new System.Windows.Forms.Label();
            this.upgradeWelcomeLabel = new System.Windows.Forms.Label();
            this.errorPanel = new System.Windows.Forms.Panel();
            this.errorRetryLabel = new System.Windows.Forms.Label();
            this.errorHelpLink = new System.Windows.Forms.LinkLabel();
            this.errorRetryLink = new System.Windows.Forms.LinkLabel();
            this.errorLabel = new System.Windows.Forms.Label();
            this.errorWelcomeLabel = new System.Windows.Forms.Label();
            this.consistencyCheckTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.progressPanel.SuspendLayout();
            this.notDetectedPanel.SuspendLayout();
            this.firewallPanel.SuspendLayout();
            this.helpLinkPanel.SuspendLayout();
            this.multiplePanel.SuspendLayout();
            this.licensePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.upgradePanel.SuspendLayout();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            // 
            // grid
            // 
            this.grid.ControlStyle.ControlColor = System.Drawing.SystemColors.ActiveCaption;
            gridEXLayout1.LayoutReferences.AddRange(new Janus.Windows.Common.Layouts.JanusLayoutReference[] {
            new Janus.Windows.Common.Layouts.JanusLayoutReference("GridEXLayoutData.RootTable.Columns.Column4.ButtonImage", ((System.Drawing.Bitmap)(resources.GetObject("resource"))))});
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.grid.DesignTimeLayout = gridEXLayout1;
            this.grid.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.grid.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
            this.grid.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grid.GroupByBoxFormatStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(120)))));
            this.grid.GroupByBoxFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(190)))));
            this.grid.GroupByBoxFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
            this.grid.GroupByBoxFormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
            this.grid.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(150)))), ((int)(((byte)(170)))));
            this.grid.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.Color.AliceBlue;
            this.grid.GroupRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.GroupRowFormatStyle.BackColorGradient = System.Drawing.Color.Transparent;
            this.grid.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
            this.grid.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Flat;
            this.grid.HeaderFormatStyle.BackColor = System.Drawing.SystemColors.Window;
            this.grid.HeaderFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(140)))));
            this.grid.HeaderFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
            this.grid.HeaderFormatStyle.FontSize = 10F;
            resources.ApplyResources(this.grid, "grid");
            this.grid.RowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.SelectedInactiveFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
            this.grid.SelectedInactiveFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grid.TableHeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Raised;
            this.grid.TotalRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.WatermarkImage.Alpha = 25;
            this.grid.WatermarkImage.Image = ((System.Drawing.Image)(resources.GetObject("grid.WatermarkImage.Image")));
            this.grid.WatermarkImage.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.grid.WatermarkImage.WashMode = Janus.Windows.GridEX.WashMode.Light;
            // 
            // progressPanel
            // 
            resources.ApplyResources(this.progressPanel, "progressPanel");
            this.progressPanel.BackColor = System.Drawing.Color.Transparent;
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Controls.Add(this.progressLabel);
            this.progressPanel.Controls.Add(this.progressWaitLabel);
            this.progressPanel.Name = "progressPanel";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // progressLabel
            // 
            resources.ApplyResources(this.progressLabel, "progressLabel");
            this.progressLabel.Name = "progressLabel";
            // 
            // progressWaitLabel
            // 
            resources.ApplyResources(this.progressWaitLabel, "progressWaitLabel");
            this.progressWaitLabel.Name = "progressWaitLabel";
            // 
            // notDetectedPanel
            // 
            resources.ApplyResources(this.notDetectedPanel, "notDetectedPanel");
            this.notDetectedPanel.BackColor = System.Drawing.Color.Transparent;
            this.notDetectedPanel.Controls.Add(this.firewallPanel);
            this.notDetectedPanel.Controls.Add(this.notDetectedRetryLabel);
            this.notDetectedPanel.Controls.Add(this.notDetectedLabel);
            this.notDetectedPanel.Controls.Add(this.notDetectedWelcomeLabel);
            this.notDetectedPanel.Name = "notDetectedPanel";
            // 
            // firewallPanel
            // 
            resources.ApplyResources(this.firewallPanel, "firewallPanel");
            this.firewallPanel.Controls.Add(this.helpLinkPanel);
            this.firewallPanel.Controls.Add(this.zoneAlarmLink);
            this.firewallPanel.Controls.Add(this.notDetectedFirewallLink);
            this.firewallPanel.Controls.Add(this.notDetectedRetryLink);
            this.firewallPanel.Name = "firewallPanel";
            // 
            // helpLinkPanel
            // 
            resources.ApplyResources(this.helpLinkPanel, "helpLinkPanel");
            this.helpLinkPanel.BackColor = System.Drawing.Color.Transparent;
            this.helpLinkPanel.Controls.Add(this.notDetectedHelpLink);
            this.helpLinkPanel.Name = "helpLinkPanel";
            // 
            // notDetectedHelpLink
            // 
            resources.ApplyResources(this.notDetectedHelpLink, "notDetectedHelpLink");
            this.notDetectedHelpLink.Name = "notDetectedHelpLink";
            this.notDetectedHelpLink.TabStop = true;
            this.notDetectedHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.notDetectedHelpLink_LinkClicked);
            // 
            // zoneAlarmLink
            // 
            resources.ApplyResources(this.zoneAlarmLink, "zoneAlarmLink");
            this.zoneAlarmLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.zoneAlarmLink.LinkColor = System.Drawing.Color.Red;
            this.zoneAlarmLink.Name = "zoneAlarmLink";
            this.zoneAlarmLink.TabStop = true;
            this.zoneAlarmLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.zoneAlarmLink_LinkClicked);
            // 
            // notDetectedFirewallLink
            // 
            resources.ApplyResources(this.notDetectedFirewallLink, "notDetectedFirewallLink");
            this.notDetectedFirewallLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.notDetectedFirewallLink.LinkColor = System.Drawing.Color.Red;
            this.notDetectedFirewallLink.Name = "notDetectedFirewallLink";
            this.notDetectedFirewallLink.TabStop = true;
            this.notDetectedFirewallLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.notDetectedFirewallLink_LinkClicked);
            // 
            // notDetectedRetryLink
            // 
            resources.ApplyResources(this.notDetectedRetryLink, "notDetectedRetryLink");
            this.notDetectedRetryLink.Name = "notDetectedRetryLink";
            this.notDetectedRetryLink.TabStop = true;
            this.notDetectedRetryLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.notDetectedRetryLink_LinkClicked);
            // 
            // notDetectedRetryLabel
            // 
            resources.ApplyResources(this.notDetectedRetryLabel, "notDetectedRetryLabel");
            this.notDetectedRetryLabel.Name = "notDetectedRetryLabel";
            // 
            // notDetectedLabel
            // 
            resources.ApplyResources(this.notDetectedLabel, "notDetectedLabel");
            this.notDetectedLabel.Name = "notDetectedLabel";
            // 
            // notDetectedWelcomeLabel
            // 
            resources.ApplyResources(this.notDetectedWelcomeLabel, "notDetectedWelcomeLabel");
            this.notDetectedWelcomeLabel.Name = "notDetectedWelcomeLabel";
            // 
            // multiplePanel
            // 
            resources.ApplyResources(this.multiplePanel, "multiplePanel");
            this.multiplePanel.BackColor = System.Drawing.Color.Transparent;
            this.multiplePanel.Controls.Add(this.multipleWelcomeLabel);
            this.multiplePanel.Controls.Add(this.multipleLabel);
            this.multiplePanel.Name = "multiplePanel";
            // 
            // multipleWelcomeLabel
            // 
            resources.ApplyResources(this.multipleWelcomeLabel, "multipleWelcomeLabel");
            this.multipleWelcomeLabel.Name = "multipleWelcomeLabel";
            // 
            // multipleLabel
            // 
            resources.ApplyResources(this.multipleLabel, "multipleLabel");
            this.multipleLabel.Name = "multipleLabel";
            // 
            // multipleWelcome
            // 
            resources.ApplyResources(this.multipleWelcome, "multipleWelcome");
            this.multipleWelcome.BackColor = System.Drawing.Color.IndianRed;
            this.multipleWelcome.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.multipleWelcome.Name = "multipleWelcome";
            // 
            // licensePanel
            // 
            resources.ApplyResources(this.licensePanel, "licensePanel");
            this.licensePanel.BackColor = System.Drawing.Color.Transparent;
            this.licensePanel.Controls.Add(this.panel1);
            this.licensePanel.Controls.Add(this.licenseKeyControl);
            this.licensePanel.Controls.Add(this.licenseWelcomeLabel);
            this.licensePanel.Controls.Add(this.licenseLabel);
            this.licensePanel.Name = "licensePanel";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.seperatorPanel);
            this.panel1.Controls.Add(this.licenseOKButton);
            this.panel1.Controls.Add(this.licenseHelpLink);
            this.panel1.Name = "panel1";
            // 
            // seperatorPanel
            // 
            resources.ApplyResources(this.seperatorPanel, "seperatorPanel");
            this.seperatorPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.seperatorPanel.Name = "seperatorPanel";
            // 
            // licenseOKButton
            // 
            resources.ApplyResources(this.licenseOKButton, "licenseOKButton");
            this.licenseOKButton.Name = "licenseOKButton";
            this.licenseOKButton.Click += new System.EventHandler(this.licenseOKButton_Click);
            // 
            // licenseHelpLink
            // 
            resources.ApplyResources(this.licenseHelpLink, "licenseHelpLink");
            this.licenseHelpLink.Name = "licenseHelpLink";
            this.licenseHelpLink.TabStop = true;
            this.licenseHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.licenseHelpLink_LinkClicked);
            // 
            // licenseKeyControl
            // 
            resources.ApplyResources(this.licenseKeyControl, "licenseKeyControl");
            this.licenseKeyControl.BackColor = System.Drawing.SystemColors.ControlDark;
            this.licenseKeyControl.License = "";
            this.licenseKeyControl.Name = "licenseKeyControl";
            // 
            // licenseWelcomeLabel
            // 
            resources.ApplyResources(this.licenseWelcomeLabel, "licenseWelcomeLabel");
            this.licenseWelcomeLabel.BackColor = System.Drawing.Color.Transparent;
            this.licenseWelcomeLabel.Name = "licenseWelcomeLabel";
            // 
            // licenseLabel
            // 
            resources.ApplyResources(this.licenseLabel, "licenseLabel");
            this.licenseLabel.BackColor = System.Drawing.Color.Transparent;
            this.licenseLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.licenseLabel.Name = "licenseLabel";
            // 
            // upgradePanel
            // 
            resources.ApplyResources(this.upgradePanel, "upgradePanel");
            this.upgradePanel.BackColor = System.Drawing.Color.Transparent;
            this.upgradePanel.Controls.Add(this.upgradeHelpLink);
            this.upgradePanel.Controls.Add(this.upgradeNowLink);
            this.upgradePanel.Controls.Add(this.upgradeLabel);
            this.upgradePanel.Controls.Add(this.upgradeWelcomeLabel);
            this.upgradePanel.Name = "upgradePanel";
            // 
            // upgradeHelpLink
            // 
            resources.ApplyResources(this.upgradeHelpLink, "upgradeHelpLink");
            this.upgradeHelpLink.Name = "upgradeHelpLink";
            this.upgradeHelpLink.TabStop = true;
            this.upgradeHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.upgradeHelpLink_LinkClicked);
            // 
            // upgradeNowLink
            // 
            resources.ApplyResources(this.upgradeNowLink, "upgradeNowLink");
            this.upgradeNowLink.Name = "upgradeNowLink";
            this.upgradeNowLink.TabStop = true;
            this.upgradeNowLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.upgradeNowLink_LinkClicked);
            // 
            // upgradeLabel
            // 
            resources.ApplyResources(this.upgradeLabel, "upgradeLabel");
            this.upgradeLabel.Name = "upgradeLabel";
            // 
            // upgradeWelcomeLabel
            // 
            resources.ApplyResources(this.upgradeWelcomeLabel, "upgradeWelcomeLabel");
            this.upgradeWelcomeLabel.Name = "upgradeWelcomeLabel";
            // 
            // errorPanel
            // 
            resources.ApplyResources(this.errorPanel, "errorPanel");
            this.errorPanel.BackColor = System.Drawing.Color.Transparent;
            this.errorPanel.Controls.Add(this.errorRetryLabel);
            this.errorPanel.Controls.Add(this.errorHelpLink);
            this.errorPanel.Controls.Add(this.errorRetryLink);
            this.errorPanel.Controls.Add(this.errorLabel);
            this.errorPanel.Controls.Add(this.errorWelcomeLabel);
            this.errorPanel.Name = "errorPanel";
            // 
            // errorRetryLabel
            // 
            resources.ApplyResources(this.errorRetryLabel, "errorRetryLabel");
            this.errorRetryLabel.Name = "errorRetryLabel";
            // 
            // errorHelpLink
            // 
            resources.ApplyResources(this.errorHelpLink, "errorHelpLink");
            this.errorHelpLink.Name = "errorHelpLink";
            this.errorHelpLink.TabStop = true;
            this.errorHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.errorHelpLink_LinkClicked);
            // 
            // errorRetryLink
            // 
            resources.ApplyResources(this.errorRetryLink, "errorRetryLink");
            this.errorRetryLink.Name = "errorRetryLink";
            this.errorRetryLink.TabStop = true;
            this.errorRetryLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.errorRetryLink_LinkClicked);
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // errorWelcomeLabel
            // 
            resources.ApplyResources(this.errorWelcomeLabel, "errorWelcomeLabel");
            this.errorWelcomeLabel.Name = "errorWelcomeLabel";
            // 
            // consistencyCheckTimer
            // 
            this.consistencyCheckTimer.Interval = 2000;
            this.consistencyCheckTimer.Tick += new System.EventHandler(this.consistencyCheckTimer_Tick);
            // 
            // DiscoveryPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.multiplePanel);
            this.Controls.Add(this.notDetectedPanel);
            this.Controls.Add(this.licensePanel);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.errorPanel);
            this.Controls.Add(this.upgradePanel);
            this.DockPadding.All = 4;
            this.Name = "DiscoveryPanel";
            this.SelectedSnapshot = new System.WeakReference[0];
            this.Title = "Connect to Renbelix";
            this.Controls.SetChildIndex(this.grid, 0);
            this.Controls.SetChildIndex(this.upgradePanel, 0);
            this.Controls.SetChildIndex(this.errorPanel, 0);
            this.Controls.SetChildIndex(this.progressPanel, 0);
            this.Controls.SetChildIndex(this.licensePanel, 0);
            this.Controls.SetChildIndex(this.notDetectedPanel, 0);
            this.Controls.SetChildIndex(this.multiplePanel, 0);
            this.Controls.SetChildIndex(this.topPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.progressPanel.ResumeLayout(false);
            this.notDetectedPanel.ResumeLayout(false);
            this.firewallPanel.ResumeLayout(false);
            this.helpLinkPanel.ResumeLayout(false);
            this.multiplePanel.ResumeLayout(false);
            this.licensePanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.upgradePanel.ResumeLayout(false);
            this.errorPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
