/*
 * Shows the shares' web access in a grid, alongside the account and service-connection status of
 * the remote service, and drives a task menu that switches access on or off. Attach sets the grid
 * or the no-account panel visible from RemoteAccessNode.AccessEnabled, binds the base grid,
 * refreshes the children and subscribes to the root's RenbelixNode. It then pulses that node's
 * events so the account labels fill at once. QueryContext turns a menu entry name and the current
 * selection into a TaskState, and ExecuteCommand runs the same entry names. The two property
 * handlers keep labels, links and visibility current and call OnContextChange so the menu is
 * queried again. Detach undoes the subscription, so Attach and Detach must come in pairs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Janus.Windows.GridEX;
using Renbelix.Client.Doc;
using Renbelix.Client.Util;
using Renbelix.Core;
using Renbelix.Res;



namespace Renbelix.Client.View
{
    /// <summary>
    /// Summary description for RemoteAccessPanel.
    /// </summary>
    public class RemoteAccessPanel : GridPanel
    {
        /// <summary>
        /// Set in Attach and cleared in Detach; it keeps the instance whose PropertyChanged event
        /// was subscribed, so Detach removes the handler from that same node.
        /// </summary>
        private RenbelixNode  renbelix;
        private FolderBrowserDialog folderBrowserDialog;
        private Panel accountPanel;
        /// <summary>
        /// accountStatus, accountEmailStatus and accountConnectionStatus get their text and back
        /// color from renbelix_PropertyChanged, which overwrites the colors set in
        /// InitializeComponent once events are pulsed.
        /// </summary>
        private Label accountStatus;
        private Label accountEmailStatus;
        private Label accountConnectionStatus;
        private Label AccountStatusLabel;
        /// <summary>
        /// Enabled together with accountStatusLink only when the service code is ServiceOK;
        /// QueryContext reads its Enabled flag for the create-account entry.
        /// </summary>
        private LinkLabel accountEmailLink;
        private Label accountEmailLabel;
        private LinkLabel accountConnectionLink;
        private Label accountConnectionLabel;
        private LinkLabel accountStatusLink;
        /// <summary>
        /// Kept visible exactly when the grid is hidden, that is while remote access is off.
        /// </summary>
        private Panel noAccountPanel;
        private Label instructionLabel4;
        private Label instructionLabel3;
        private Label instructionLabel2;
        private Label instructionLabel1;
        /// <summary>
        /// Starts disabled in InitializeComponent, closing itself after 15; the AccountState
        /// handler enables it only while no e-mail is registered.
        /// </summary>
        private BalloonTip balloonTip;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        #region Contructors

        public RemoteAccessPanel()
        {
            // This must run first: it builds the account and no-account panels and the balloon tip
            // that the handlers below use.
            InitializeComponent();

            // Columns are named by ShareNode property. The grid groups by source first, then by
            // access text.
            Columns = new string[] {"DisplayName", "RemoteAccessText", "Source"};
            GroupByColumns = new string[] {"Source", "RemoteAccessText"};
            // Sorting on Source matches the first grouping level set on the line above.
            SortBy = "Source";

            // the grid is not visible until remote access is enabled
            Grid.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                {
                    // Only components held by the designer container are disposed here; the base
                    // call handles the rest.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);	
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Casts the attached Node, so it is null while nothing is attached and throws
        /// InvalidCastException if another node type is attached.
        /// </summary>
        public RemoteAccessNode RemoteAccessNode
        {
            get
            {
                return (RemoteAccessNode)Node;
            }
        }

        /// <summary>
        /// Null before the first Attach with a node and again after Detach.
        /// </summary>
        public RenbelixNode RenbelixNode
        {
            get
            {
                return renbelix;
            }
        }

        /// <summary>
        /// Read from the root node on each call, independent of the attached node.
        /// </summary>
        public ExploreNode ExploreNode
        {
            get
            {
                return RootNode.ExploreNode;
            }
        }

        #endregion Properties

        #region Overrides of GridPanel

        /// <summary>
        /// Activating a node does nothing in this panel.
        /// </summary>
        protected override void OnNodeActivated(ENode node) 
        {
        }

        public override void Attach(ENode node)
        {
            // set the panel visibility ahead of the base attach call
            // so this will happen before the empty grid is displayed
            if (null != node)
            {
                // The cast throws if a node other than a RemoteAccessNode is passed.
                RemoteAccessNode rNode = (RemoteAccessNode)node;

                // the base implementatin calls QueryContext which depends on the child class being attached
                Grid.Visible = rNode.AccessEnabled;
                noAccountPanel.Visible = ! rNode.AccessEnabled;
            }

            // attach the child
            base.Attach(node);

            // The subscription is made only after the base attach, and the PulseEvents call at the
            // end raises AccountState and ServiceCode right away, so the account labels are filled
            // before any real change arrives.
            if (null != node)
            {
                // children (shares) may need remote access update
                RemoteAccessNode.Update();

                // panel visibility now matching base attach call (not needed but what's the harm :)
                Grid.Visible = RemoteAccessNode.AccessEnabled;
                noAccountPanel.Visible = ! RemoteAccessNode.AccessEnabled;

                // receive notification events for renbelixNode
                renbelix = RootNode.RenbelixNode;
                // The handler is removed again in Detach. Delegates compare equal by target and
                // method, so the new delegate created there removes this one. Attaching twice
                // without a Detach would subscribe twice.
                renbelix.PropertyChanged += new ENode.PropertyChangedHandler(renbelix_PropertyChanged);

                // fire events for all renbelixNode properties panel needs
                renbelix.PulseEvents();
            }
        }

        /// <summary>
        /// Relies on Attach having set renbelix whenever Node is not null, since it is used without
        /// a null check.
        /// </summary>
        public override void Detach()
        {
            // Detach undoes Attach only when a node is attached, since renbelix is set only in
            // that case.
            if (null != Node)
            {
                // see Attach
                renbelix.PropertyChanged -= new ENode.PropertyChangedHandler(renbelix_PropertyChanged);
                // The reference is cleared after unsubscribing. RenbelixNode returns null until
                // the next Attach.
                renbelix = null;
                
                // close any outstanding balloons 
                balloonTip.CloseBalloon();
            }

            // The base detach runs last, after the unsubscribe, whether or not a node was
            // attached.
            base.Detach();
        }

        /// <summary>
        /// Works out the selection summary once and then lets the first matching switch decide;
        /// names left unmatched, or cases that break, go to the base. For example, two live shares,
        /// one with access and one without, give allEnabled false, allDisabled false and
        /// allDeletedOrMissing false, and both accessEnableSelected and accessDisableSelected come
        /// out Normal.
        /// </summary>
        public override GridPanel.TaskState QueryContext(string element)
        {
            // determine state of selected nodes to affect menu layout
            ENode[] selected = SelectedNodes;
            bool selectedNone = selected.Length == 0;
            // selectedMore needs two or more nodes, so a single selection leaves both selectedNone
            // and selectedMore false.
            bool selectedMore = selected.Length > 1;

            // Needs an attached node, since RemoteAccessNode is dereferenced here for every
            // element.
            bool accessEnabled = RemoteAccessNode.AccessEnabled;
            
            // do all nodes have remote access, or none of them?
            bool allEnabled = true;
            bool allDisabled = true;
            // are all folders missing or deleted?
            bool allDeletedOrMissing = true;

            // Every selected node is cast to ShareNode, so the selection must hold only shares;
            // any other node type throws InvalidCastException here. With an empty selection the
            // loop does not run and allEnabled, allDisabled and allDeletedOrMissing all stay true.
            foreach (ShareNode node in selected)
            {
                // allDeletedOrMissing is cleared as soon as one selected share has a folder that exists
                // and is not deleted. It stays true only when every selected folder is null or
                // deleted. Menu entries below that need a live folder test "! allDeletedOrMissing".
                if (null != node.Folder && ! node.Folder.IsDeleted)
                {
                    allDeletedOrMissing = false;
                }

                // Any share with access clears allDisabled; any share without it clears
                // allEnabled.
                if (node.HasRemoteAccess)
                {
                    allDisabled = false;
                }
                else
                {
                    allEnabled = false;
                }

                // quick exit?
                if (!allEnabled && !allDisabled && !allDeletedOrMissing)
                {
                    // Once all three flags are false no later node can set them again, so the rest
                    // of the selection is skipped.
                    break;
                }
            }

            // group labels 
            switch (element)
            {
                case "welcomeGroup":
                case "accessGroup":
                    {
                        // Group headers are always shown as normal, whatever the selection.
                        return GridPanel.TaskState.Normal;
                    }
            }

            // welcome
            switch (element)
            {
                case "welcomeRemoteAccess":
                {
                    // The welcome entry is always shown as selected.
                    return GridPanel.TaskState.Selected;
                }
            }

            // access
            switch (element)
            {
                case "accessCreateAccount":
                {
                    // Creating an account is offered only in the NoEmail state, and is disabled
                    // while the service is not OK. In any other state the entry falls through to
                    // the base.
                    if (AccountState.NoEmail == RenbelixNode.AccountState)
                    {
                        // accountEmailLink.Enabled mirrors the ServiceOK test made in
                        // renbelix_PropertyChanged.
                        if (accountEmailLink.Enabled)
                        {
                            return GridPanel.TaskState.Normal;
                        }

                        // maybe service not responding?
                        return GridPanel.TaskState.Disabled;
                    }
                    break;
                }

                case "accessPreferences":
                {
                    if (! accessEnabled)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    return GridPanel.TaskState.Normal;
                }

                // AccessByDefault is tested before accessEnabled, so the entry matching the
                // current default stays Selected even while access is off. For example,
                // AccessByDefault true with access off gives accessAutoEnable Selected and
                // accessAutoDisable Disabled.
                case "accessAutoEnable":
                {
                    if (RemoteAccessNode.AccessByDefault)
                    {
                        return GridPanel.TaskState.Selected;
                    }
                    else if (! accessEnabled)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    return GridPanel.TaskState.Normal;
                }

                case "accessAutoDisable":
                {
                    if (! RemoteAccessNode.AccessByDefault)
                    {
                        return GridPanel.TaskState.Selected;
                    }
                    else if (! accessEnabled)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    return GridPanel.TaskState.Normal;
                }

                // Enable-all and disable-all depend only on accessEnabled and not on the
                // selection.
                case "accessEnableAll":
                {
                    if (! accessEnabled)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    return GridPanel.TaskState.Normal;
                }

                case "accessEnableFolder":
                {
                    // Enabling one folder needs at least one selected share that is not yet
                    // enabled and at least one live folder. Otherwise the entry falls to the base.
                    if ((! allEnabled) && (! allDeletedOrMissing))
                    {
                        // Inside this case, access being off makes an applicable entry Disabled
                        // rather than falling through to the base.
                        if (! accessEnabled)
                        {
                            return GridPanel.TaskState.Disabled;
                        }
                        return GridPanel.TaskState.Normal;
                    }
                    break;
                }

                // Unlike the single-folder entry, this one does not test accessEnabled.
                case "accessEnableSelected":
                {
                    // Bulk enable applies only to a multi-selection, with the same two conditions
                    // as the single-folder entry.
                    if (selectedMore && (! allEnabled) && (! allDeletedOrMissing))
                    {
                        return GridPanel.TaskState.Normal;
                    }
                    break;
                }


                case "accessDisableAll":
                {
                    if (! accessEnabled)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    return GridPanel.TaskState.Normal;
                }

                case "accessDisableFolder":
                {
                    // With nothing selected there is no node to inspect at selected[0].
                    if (selectedNone)
                    {
                        return GridPanel.TaskState.Disabled;
                    }

                    // Only the first selected share decides this entry, whatever the rest of the
                    // selection holds.
                    ShareNode node = (ShareNode)selected[0];
                    // A first share without access breaks to the base state even when later
                    // selected shares have access.
                    if (node.HasRemoteAccess)
                    {
                        return GridPanel.TaskState.Normal;
                    }
                    break;
                }

                case "accessDisableSelected":
                {
                    // Bulk disable needs more than one selected share, a live folder, and at least
                    // one share with access.
                    if (selectedMore && (! allDeletedOrMissing) && (! allDisabled))
                    {
                        return GridPanel.TaskState.Normal;
                    }
                    break;
                }
            }

            // Entries not settled above, including the fall-through cases, use the base panel's
            // state.
            return base.QueryContext(element);
        }

        /// <summary>
        /// Runs a task entry picked from the menu that QueryContext describes; the command names
        /// are the same strings as the element names there.
        /// </summary>
        public override void ExecuteCommand(string command)
        {
            RootNode rNode = RootNode;
            BackupsNode bNode = rNode.BackupsNode;

            bool enable;
            ENode[] targets;
            ShareNode share;

            switch (command)
            {
                case "accessCreateAccount":
                {                    
                    // Reuses the root's welcomeRegister command, as the e-mail link does.
                    RootNode.OnCommandRequest("welcomeRegister");
                    return;
                }
                case "accessAutoEnable":
                {
                    // Each default entry sets the value it names. QueryContext marks the entry
                    // matching the current value as Selected, so clicking that one changes nothing.
                    RemoteAccessNode.AccessByDefault = true;
                    return;
                }
                case "accessAutoDisable":
                {
                    RemoteAccessNode.AccessByDefault = false;
                    return;
                }
                case "accessEnableAll":
                case "accessDisableAll":
                case "accessEnableFolder":
                case "accessDisableFolder":
                case "accessEnableSelected":
                case "accessDisableSelected":
                {
                    // The command name carries both arguments. A prefix of "accessEnable" means
                    // enable, and anything else disables. A suffix of "All" targets every child of
                    // the node, and anything else targets the current selection. For example,
                    // "accessDisableSelected" gives enable = false over SelectedNodes. Renaming
                    // these commands changes what they do.
                    enable = command.StartsWith("accessEnable");
                    targets = command.EndsWith("All") ? RemoteAccessNode.Children : SelectedNodes;
                    // The whole target array goes over in one call; an empty selection passes an
                    // empty array.
                    RemoteAccessNode.SetRemoteAccess(targets, enable);
                return;
                }

                // Opens the remote backup page for a single share. QueryContext has no case for
                // this name, so its menu state comes from the base.
                case "accessRemoteBackup":
                {
                    // exactly one node selected?
                    if (1 != SelectedNodes.Length)
                    {
                        return;
                    }

                    // as gives null for a node that is not a ShareNode, and the next check then
                    // returns without doing anything.
                    share = SelectedNodes[0] as ShareNode;

                    // it exists?
                    if (null == share)
                    {
                        return;
                    }

                    // The serial is passed both as an account argument and as the first page
                    // argument, followed by the share ID.
                    Resources.LaunchRenbelixCom(RenbelixNode.RegisteredEmail, RenbelixNode.Info.Serial, "remote-backup", new string[] {RenbelixNode.Info.Serial, share.ShareID});
                    // Uses the registered address rather than the entered one, and needs
                    // RenbelixNode set, which holds only while a node is attached.
                    return;
                }
            }

            // Commands not handled here go to the base panel.
            base.ExecuteCommand(command);
        }

        #endregion Overrides of GridPanel

        #region Node Events

        /// <summary>
        /// Perform local operations in response to a property change event.
        /// </summary>
        protected override void OnPropertyChanged(ENode node, String property, object newValue, bool isPulse)
        {            
            // Events from any node other than the attached RemoteAccessNode are ignored here.
            if (node != Node)
            {
                return;
            }

            // Property names other than the two below are ignored.
            switch (property)
            {
                // The default setting changes which of the two default entries QueryContext marks
                // Selected.
                case "AccessByDefault":
                    // called when remote access is closed to checkmark automatically
                    OnContextChange();
                    break;

                case "AccessEnabled":
                {
                    // Set the same way as in Attach, so the grid and the no-account panel stay
                    // opposite.
                    Grid.Visible = RemoteAccessNode.AccessEnabled;
                    noAccountPanel.Visible = ! RemoteAccessNode.AccessEnabled;

                    // children (shares) may need remote access update
                    RemoteAccessNode.Update();
                    // Switching access on or off changes which task entries are enabled, so the
                    // menu state is queried again.
                    OnContextChange();
                    break;
                }                
            }
        }

        #endregion

        #region Controls Event Handlers

        /// <summary>
        /// Same action as the accessCreateAccount command.
        /// </summary>
        private void accountEmailLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            RootNode.OnCommandRequest("welcomeRegister");
        }

        /// <summary>
        /// Without an e-mail address the link opens registration, the same as the e-mail link.
        /// </summary>
        private void accountStatusLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Reads the node from the root on each click rather than from the field, so it works
            // whether or not Attach has set the field.
            RenbelixNode renbelix = RootNode.RenbelixNode;
    
              switch (renbelix.AccountState)
              {
                  case AccountState.NoEmail:
                  {
                      RootNode.OnCommandRequest("welcomeRegister");
                      break;
                  }

                  default:
                      // For every state except NoEmail, the link sends the stored e-mail address
                      // to RegisterEmail again.
                      renbelix.RegisterEmail(RenbelixNode.EmailAddress, true);
                      break;
            }
        }

        private void accountConnectionLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The connection link only opens the help topic; it does not retry the connection.
            Resources.LaunchHelp("connectionDown");
        }

        #endregion

        #region Custom Event Handlers

        /// <summary>
        /// Handles events from the node subscribed in Attach. A pulse and a real change are handled
        /// alike, since isPulse is not read, and unlisted properties are ignored.
        /// </summary>
        private void renbelix_PropertyChanged(ENode node, String property, object newValue, bool isPulse)
        {
            switch (property)
            {
                // The status text key is built from the enum member name, so renaming an
                // AccountState member needs a matching resource string.
                case "AccountState":
                {
                    // The balloon only works while no e-mail is registered. It is shown below in
                    // the NoEmail case and stays disabled in every other state.
                    balloonTip.Enabled = (RenbelixNode.AccountState == AccountState.NoEmail);

                    // set visual indicators
                    accountStatus.Text = Resources.GetString("RenbelixPanel.AccountState." + RenbelixNode.AccountState);

                    // A state not listed below changes only the status text and keeps the colors
                    // and e-mail text from the previous event.
                    switch (RenbelixNode.AccountState)
                    {
                        // Only Confirmed shows the registered address; the other listed states
                        // show the entered address or nothing.
                        case AccountState.Confirmed:
                        {
                            accountStatus.BackColor = RenbelixPanel.ColorOk;

                            accountEmailStatus.Text = RenbelixNode.RegisteredEmail;
                            accountEmailStatus.BackColor = RenbelixPanel.ColorOk;
                            break;
                        }

                        // NoEmail is the only state that clears the e-mail text and opens the
                        // balloon on the e-mail link, which the Enabled line above has just
                        // allowed.
                        case AccountState.NoEmail:
                        {
                            accountStatus.BackColor = RenbelixPanel.ColorError;

                            accountEmailStatus.Text = string.Empty;
                            accountEmailStatus.BackColor = RenbelixPanel.ColorError;

                            balloonTip.ShowBalloon(accountEmailLink);
                            break;
                        }

                        // NotSent, Sending and Sent set the same colors and text; they differ only
                        // in the status string taken from resources.
                        case AccountState.NotSent:
                        {
                            accountStatus.BackColor = RenbelixPanel.ColorError;

                            accountEmailStatus.Text = RenbelixNode.EmailAddress;
                            accountEmailStatus.BackColor = RenbelixPanel.ColorWarning;
                            break;
                        }

                        case AccountState.Sending:
                        case AccountState.Sent:
                        {
                            accountStatus.BackColor = RenbelixPanel.ColorError;

                            accountEmailStatus.Text = RenbelixNode.EmailAddress;
                            accountEmailStatus.BackColor = RenbelixPanel.ColorWarning;
                            break;
                        }
                    }
                    break;
                }

                case "ServiceCode":
                {
                    // set remote access service message
                    string serviceCode = RenbelixNode.ServiceCode;
                    // The key is "RenbelixPanel." plus the service code. When no text is found,
                    // the raw code is shown instead, so an unknown code still appears.
                    accountConnectionStatus.Text = Resources.GetString("RenbelixPanel." + serviceCode);
                    if ((null == accountConnectionStatus.Text) || (String.Empty == accountConnectionStatus.Text))
                    {
                        accountConnectionStatus.Text = serviceCode;
                    }

                    // and color
                    if ("ServiceOK" == serviceCode)
                    {
                        // Exactly ServiceOK gets ColorOk, any code starting with Warning gets
                        // ColorWarning, and every other code, empty included, gets ColorError.
                        accountConnectionStatus.BackColor = RenbelixPanel.ColorOk;
                    }
                    else if (serviceCode.StartsWith("Warning"))
                    {
                        accountConnectionStatus.BackColor = RenbelixPanel.ColorWarning;
                    }
                    else
                    {
                        accountConnectionStatus.BackColor = RenbelixPanel.ColorError;
                    }

                    // we have a connection here to Renbelix service - user can create an account
                    accountEmailLink.Enabled = accountStatusLink.Enabled = ("ServiceOK" == serviceCode);

                    // The link state just set feeds the create-account entry in QueryContext, so
                    // the menu is queried again after each service code change.
                    OnContextChange();
                    break;
                }
            }   
        }

        #endregion

        #region Windows Forms Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RemoteAccessPanel));
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.accountPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.accountStatus = new System.Windows.Forms.Label();
            this.accountEmailStatus = new System.Windows.Forms.Label();
            this.accountConnectionStatus = new System.Windows.Forms.Label();
            this.AccountStatusLabel = new System.Windows.Forms.Label();
            this.accountEmailLink = new System.Windows.Forms.LinkLabel();
            this.accountEmailLabel = new System.Windows.Forms.Label();
            this.accountConnectionLink = new System.Windows.Forms.LinkLabel();
            this.accountConnectionLabel = new System.Windows.Forms.Label();
            this.accountStatusLink = new System.Windows.Forms.LinkLabel();
            this.noAccountPanel = new System.Windows.Forms.Panel();
            this.instructionLabel4 = new System.Windows.Forms.Label();
            this.instructionLabel3 = new System.Windows.Forms.Label();
            this.instructionLabel2 = new System.Windows.Forms.Label();
            this.instructionLabel1 = new System.Windows.Forms.Label();
            this.balloonTip = new DevComponents.DotNetBar.BalloonTip();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.accountPanel.SuspendLayout();
            this.noAccountPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.accountPanel);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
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
            this.grid.GroupByBoxFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(100)), ((System.Byte)(120)));
            this.grid.GroupByBoxFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(170)), ((System.Byte)(170)), ((System.Byte)(190)));
            this.grid.GroupByBoxFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
            this.grid.GroupByBoxFormatStyle.FontItalic = Janus.Windows.GridEX.TriState.False;
            this.grid.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(170)));
            this.grid.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.Color.AliceBlue;
            this.grid.GroupRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.GroupRowFormatStyle.BackColorGradient = System.Drawing.Color.Transparent;
            this.grid.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.False;
            this.grid.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Raised;
            this.grid.HeaderFormatStyle.BackColor = System.Drawing.SystemColors.Window;
            this.grid.HeaderFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(120)), ((System.Byte)(120)), ((System.Byte)(140)));
            this.grid.HeaderFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
            this.grid.HeaderFormatStyle.FontSize = 10F;
            this.grid.Location = ((System.Drawing.Point)(resources.GetObject("grid.Location")));
            this.grid.Name = "grid";
            this.grid.RowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.SelectedInactiveFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
            this.grid.SelectedInactiveFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
            this.grid.TableHeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.FlatBorder3D;
            this.grid.TotalRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
            this.grid.WatermarkImage.Alpha = 35;
            this.grid.WatermarkImage.Image = ((System.Drawing.Image)(resources.GetObject("grid.WatermarkImage.Image")));
            this.grid.WatermarkImage.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.grid.WatermarkImage.WashMode = Janus.Windows.GridEX.WashMode.Light;
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
            this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
            // 
            // accountPanel
            // 
            this.accountPanel.AccessibleDescription = resources.GetString("accountPanel.AccessibleDescription");
            this.accountPanel.AccessibleName = resources.GetString("accountPanel.AccessibleName");
            this.accountPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountPanel.Anchor")));
            this.accountPanel.AutoScroll = ((bool)(resources.GetObject("accountPanel.AutoScroll")));
            this.accountPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("accountPanel.AutoScrollMargin")));
            this.accountPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("accountPanel.AutoScrollMinSize")));
            this.accountPanel.BackColor = System.Drawing.Color.Transparent;
            this.accountPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("accountPanel.BackgroundImage")));
            this.accountPanel.Controls.Add(this.label1);
            this.accountPanel.Controls.Add(this.accountStatus);
            this.accountPanel.Controls.Add(this.accountEmailStatus);
            this.accountPanel.Controls.Add(this.accountConnectionStatus);
            this.accountPanel.Controls.Add(this.AccountStatusLabel);
            this.accountPanel.Controls.Add(this.accountEmailLink);
            this.accountPanel.Controls.Add(this.accountEmailLabel);
            this.accountPanel.Controls.Add(this.accountConnectionLink);
            this.accountPanel.Controls.Add(this.accountConnectionLabel);
            this.accountPanel.Controls.Add(this.accountStatusLink);
            this.accountPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountPanel.Dock")));
            this.accountPanel.Enabled = ((bool)(resources.GetObject("accountPanel.Enabled")));
            this.accountPanel.Font = ((System.Drawing.Font)(resources.GetObject("accountPanel.Font")));
            this.accountPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountPanel.ImeMode")));
            this.accountPanel.Location = ((System.Drawing.Point)(resources.GetObject("accountPanel.Location")));
            this.accountPanel.Name = "accountPanel";
            this.accountPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountPanel.RightToLeft")));
            this.accountPanel.Size = ((System.Drawing.Size)(resources.GetObject("accountPanel.Size")));
            this.accountPanel.TabIndex = ((int)(resources.GetObject("accountPanel.TabIndex")));
            this.accountPanel.Text = resources.GetString("accountPanel.Text");
            this.accountPanel.Visible = ((bool)(resources.GetObject("accountPanel.Visible")));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
            this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
            this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
            this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
            this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
            this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Name = "label1";
            this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // accountStatus
            // 
            this.accountStatus.AccessibleDescription = resources.GetString("accountStatus.AccessibleDescription");
            this.accountStatus.AccessibleName = resources.GetString("accountStatus.AccessibleName");
            this.accountStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountStatus.Anchor")));
            this.accountStatus.AutoSize = ((bool)(resources.GetObject("accountStatus.AutoSize")));
            this.accountStatus.BackColor = System.Drawing.Color.DarkKhaki;
            this.accountStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountStatus.Dock")));
            this.accountStatus.Enabled = ((bool)(resources.GetObject("accountStatus.Enabled")));
            this.accountStatus.Font = ((System.Drawing.Font)(resources.GetObject("accountStatus.Font")));
            this.accountStatus.Image = ((System.Drawing.Image)(resources.GetObject("accountStatus.Image")));
            this.accountStatus.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountStatus.ImageAlign")));
            this.accountStatus.ImageIndex = ((int)(resources.GetObject("accountStatus.ImageIndex")));
            this.accountStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountStatus.ImeMode")));
            this.accountStatus.Location = ((System.Drawing.Point)(resources.GetObject("accountStatus.Location")));
            this.accountStatus.Name = "accountStatus";
            this.accountStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountStatus.RightToLeft")));
            this.accountStatus.Size = ((System.Drawing.Size)(resources.GetObject("accountStatus.Size")));
            this.accountStatus.TabIndex = ((int)(resources.GetObject("accountStatus.TabIndex")));
            this.accountStatus.Text = resources.GetString("accountStatus.Text");
            this.accountStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountStatus.TextAlign")));
            this.accountStatus.Visible = ((bool)(resources.GetObject("accountStatus.Visible")));
            // 
            // accountEmailStatus
            // 
            this.accountEmailStatus.AccessibleDescription = resources.GetString("accountEmailStatus.AccessibleDescription");
            this.accountEmailStatus.AccessibleName = resources.GetString("accountEmailStatus.AccessibleName");
            this.accountEmailStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountEmailStatus.Anchor")));
            this.accountEmailStatus.AutoSize = ((bool)(resources.GetObject("accountEmailStatus.AutoSize")));
            this.accountEmailStatus.BackColor = System.Drawing.Color.DarkSeaGreen;
            this.accountEmailStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountEmailStatus.Dock")));
            this.accountEmailStatus.Enabled = ((bool)(resources.GetObject("accountEmailStatus.Enabled")));
            this.accountEmailStatus.Font = ((System.Drawing.Font)(resources.GetObject("accountEmailStatus.Font")));
            this.accountEmailStatus.Image = ((System.Drawing.Image)(resources.GetObject("accountEmailStatus.Image")));
            this.accountEmailStatus.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailStatus.ImageAlign")));
            this.accountEmailStatus.ImageIndex = ((int)(resources.GetObject("accountEmailStatus.ImageIndex")));
            this.accountEmailStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountEmailStatus.ImeMode")));
            this.accountEmailStatus.Location = ((System.Drawing.Point)(resources.GetObject("accountEmailStatus.Location")));
            this.accountEmailStatus.Name = "accountEmailStatus";
            this.accountEmailStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountEmailStatus.RightToLeft")));
            this.accountEmailStatus.Size = ((System.Drawing.Size)(resources.GetObject("accountEmailStatus.Size")));
            this.accountEmailStatus.TabIndex = ((int)(resources.GetObject("accountEmailStatus.TabIndex")));
            this.accountEmailStatus.Text = resources.GetString("accountEmailStatus.Text");
            this.accountEmailStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailStatus.TextAlign")));
            this.accountEmailStatus.Visible = ((bool)(resources.GetObject("accountEmailStatus.Visible")));
            // 
            // accountConnectionStatus
            // 
            this.accountConnectionStatus.AccessibleDescription = resources.GetString("accountConnectionStatus.AccessibleDescription");
            this.accountConnectionStatus.AccessibleName = resources.GetString("accountConnectionStatus.AccessibleName");
            this.accountConnectionStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountConnectionStatus.Anchor")));
            this.accountConnectionStatus.AutoSize = ((bool)(resources.GetObject("accountConnectionStatus.AutoSize")));
            this.accountConnectionStatus.BackColor = System.Drawing.Color.RosyBrown;
            this.accountConnectionStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountConnectionStatus.Dock")));
            this.accountConnectionStatus.Enabled = ((bool)(resources.GetObject("accountConnectionStatus.Enabled")));
            this.accountConnectionStatus.Font = ((System.Drawing.Font)(resources.GetObject("accountConnectionStatus.Font")));
            this.accountConnectionStatus.Image = ((System.Drawing.Image)(resources.GetObject("accountConnectionStatus.Image")));
            this.accountConnectionStatus.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionStatus.ImageAlign")));
            this.accountConnectionStatus.ImageIndex = ((int)(resources.GetObject("accountConnectionStatus.ImageIndex")));
            this.accountConnectionStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountConnectionStatus.ImeMode")));
            this.accountConnectionStatus.Location = ((System.Drawing.Point)(resources.GetObject("accountConnectionStatus.Location")));
            this.accountConnectionStatus.Name = "accountConnectionStatus";
            this.accountConnectionStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountConnectionStatus.RightToLeft")));
            this.accountConnectionStatus.Size = ((System.Drawing.Size)(resources.GetObject("accountConnectionStatus.Size")));
            this.accountConnectionStatus.TabIndex = ((int)(resources.GetObject("accountConnectionStatus.TabIndex")));
            this.accountConnectionStatus.Text = resources.GetString("accountConnectionStatus.Text");
            this.accountConnectionStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionStatus.TextAlign")));
            this.accountConnectionStatus.Visible = ((bool)(resources.GetObject("accountConnectionStatus.Visible")));
            // 
            // AccountStatusLabel
            // 
            this.AccountStatusLabel.AccessibleDescription = resources.GetString("AccountStatusLabel.AccessibleDescription");
            this.AccountStatusLabel.AccessibleName = resources.GetString("AccountStatusLabel.AccessibleName");
            this.AccountStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("AccountStatusLabel.Anchor")));
            this.AccountStatusLabel.AutoSize = ((bool)(resources.GetObject("AccountStatusLabel.AutoSize")));
            this.AccountStatusLabel.BackColor = System.Drawing.Color.Transparent;
            this.AccountStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("AccountStatusLabel.Dock")));
            this.AccountStatusLabel.Enabled = ((bool)(resources.GetObject("AccountStatusLabel.Enabled")));
            this.AccountStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("AccountStatusLabel.Font")));
            this.AccountStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("AccountStatusLabel.Image")));
            this.AccountStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AccountStatusLabel.ImageAlign")));
            this.AccountStatusLabel.ImageIndex = ((int)(resources.GetObject("AccountStatusLabel.ImageIndex")));
            this.AccountStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("AccountStatusLabel.ImeMode")));
            this.AccountStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("AccountStatusLabel.Location")));
            this.AccountStatusLabel.Name = "AccountStatusLabel";
            this.AccountStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("AccountStatusLabel.RightToLeft")));
            this.AccountStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("AccountStatusLabel.Size")));
            this.AccountStatusLabel.TabIndex = ((int)(resources.GetObject("AccountStatusLabel.TabIndex")));
            this.AccountStatusLabel.Text = resources.GetString("AccountStatusLabel.Text");
            this.AccountStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("AccountStatusLabel.TextAlign")));
            this.AccountStatusLabel.Visible = ((bool)(resources.GetObject("AccountStatusLabel.Visible")));
            // 
            // accountEmailLink
            // 
            this.accountEmailLink.AccessibleDescription = resources.GetString("accountEmailLink.AccessibleDescription");
            this.accountEmailLink.AccessibleName = resources.GetString("accountEmailLink.AccessibleName");
            this.accountEmailLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountEmailLink.Anchor")));
            this.accountEmailLink.AutoSize = ((bool)(resources.GetObject("accountEmailLink.AutoSize")));
            this.balloonTip.SetBalloonCaption(this.accountEmailLink, "Create a Renbelix.com Account!");
            this.balloonTip.SetBalloonText(this.accountEmailLink, "You need to submit an email address and create an account on Renbelix.com in order " +
                                                                      "to access your files over the Web.  It\'s free and easy!");
            this.accountEmailLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountEmailLink.Dock")));
            this.accountEmailLink.Enabled = ((bool)(resources.GetObject("accountEmailLink.Enabled")));
            this.accountEmailLink.Font = ((System.Drawing.Font)(resources.GetObject("accountEmailLink.Font")));
            this.accountEmailLink.Image = ((System.Drawing.Image)(resources.GetObject("accountEmailLink.Image")));
            this.accountEmailLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailLink.ImageAlign")));
            this.accountEmailLink.ImageIndex = ((int)(resources.GetObject("accountEmailLink.ImageIndex")));
            this.accountEmailLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountEmailLink.ImeMode")));
            this.accountEmailLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("accountEmailLink.LinkArea")));
            this.accountEmailLink.Location = ((System.Drawing.Point)(resources.GetObject("accountEmailLink.Location")));
            this.accountEmailLink.Name = "accountEmailLink";
            this.accountEmailLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountEmailLink.RightToLeft")));
            this.accountEmailLink.Size = ((System.Drawing.Size)(resources.GetObject("accountEmailLink.Size")));
            this.accountEmailLink.TabIndex = ((int)(resources.GetObject("accountEmailLink.TabIndex")));
            this.accountEmailLink.TabStop = true;
            this.accountEmailLink.Text = resources.GetString("accountEmailLink.Text");
            this.accountEmailLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailLink.TextAlign")));
            this.accountEmailLink.Visible = ((bool)(resources.GetObject("accountEmailLink.Visible")));
            this.accountEmailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.accountEmailLink_LinkClicked);
            // 
            // accountEmailLabel
            // 
            this.accountEmailLabel.AccessibleDescription = resources.GetString("accountEmailLabel.AccessibleDescription");
            this.accountEmailLabel.AccessibleName = resources.GetString("accountEmailLabel.AccessibleName");
            this.accountEmailLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountEmailLabel.Anchor")));
            this.accountEmailLabel.AutoSize = ((bool)(resources.GetObject("accountEmailLabel.AutoSize")));
            this.accountEmailLabel.BackColor = System.Drawing.Color.Transparent;
            this.accountEmailLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountEmailLabel.Dock")));
            this.accountEmailLabel.Enabled = ((bool)(resources.GetObject("accountEmailLabel.Enabled")));
            this.accountEmailLabel.Font = ((System.Drawing.Font)(resources.GetObject("accountEmailLabel.Font")));
            this.accountEmailLabel.Image = ((System.Drawing.Image)(resources.GetObject("accountEmailLabel.Image")));
            this.accountEmailLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailLabel.ImageAlign")));
            this.accountEmailLabel.ImageIndex = ((int)(resources.GetObject("accountEmailLabel.ImageIndex")));
            this.accountEmailLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountEmailLabel.ImeMode")));
            this.accountEmailLabel.Location = ((System.Drawing.Point)(resources.GetObject("accountEmailLabel.Location")));
            this.accountEmailLabel.Name = "accountEmailLabel";
            this.accountEmailLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountEmailLabel.RightToLeft")));
            this.accountEmailLabel.Size = ((System.Drawing.Size)(resources.GetObject("accountEmailLabel.Size")));
            this.accountEmailLabel.TabIndex = ((int)(resources.GetObject("accountEmailLabel.TabIndex")));
            this.accountEmailLabel.Text = resources.GetString("accountEmailLabel.Text");
            this.accountEmailLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountEmailLabel.TextAlign")));
            this.accountEmailLabel.Visible = ((bool)(resources.GetObject("accountEmailLabel.Visible")));
            // 
            // accountConnectionLink
            // 
            this.accountConnectionLink.AccessibleDescription = resources.GetString("accountConnectionLink.AccessibleDescription");
            this.accountConnectionLink.AccessibleName = resources.GetString("accountConnectionLink.AccessibleName");
            this.accountConnectionLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountConnectionLink.Anchor")));
            this.accountConnectionLink.AutoSize = ((bool)(resources.GetObject("accountConnectionLink.AutoSize")));
            this.accountConnectionLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountConnectionLink.Dock")));
            this.accountConnectionLink.Enabled = ((bool)(resources.GetObject("accountConnectionLink.Enabled")));
            this.accountConnectionLink.Font = ((System.Drawing.Font)(resources.GetObject("accountConnectionLink.Font")));
            this.accountConnectionLink.Image = ((System.Drawing.Image)(resources.GetObject("accountConnectionLink.Image")));
            this.accountConnectionLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionLink.ImageAlign")));
            this.accountConnectionLink.ImageIndex = ((int)(resources.GetObject("accountConnectionLink.ImageIndex")));
            this.accountConnectionLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountConnectionLink.ImeMode")));
            this.accountConnectionLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("accountConnectionLink.LinkArea")));
            this.accountConnectionLink.Location = ((System.Drawing.Point)(resources.GetObject("accountConnectionLink.Location")));
            this.accountConnectionLink.Name = "accountConnectionLink";
            this.accountConnectionLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountConnectionLink.RightToLeft")));
            this.accountConnectionLink.Size = ((System.Drawing.Size)(resources.GetObject("accountConnectionLink.Size")));
            this.accountConnectionLink.TabIndex = ((int)(resources.GetObject("accountConnectionLink.TabIndex")));
            this.accountConnectionLink.TabStop = true;
            this.accountConnectionLink.Text = resources.GetString("accountConnectionLink.Text");
            this.accountConnectionLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionLink.TextAlign")));
            this.accountConnectionLink.Visible = ((bool)(resources.GetObject("accountConnectionLink.Visible")));
            this.accountConnectionLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.accountConnectionLink_LinkClicked);
            // 
            // accountConnectionLabel
            // 
            this.accountConnectionLabel.AccessibleDescription = resources.GetString("accountConnectionLabel.AccessibleDescription");
            this.accountConnectionLabel.AccessibleName = resources.GetString("accountConnectionLabel.AccessibleName");
            this.accountConnectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountConnectionLabel.Anchor")));
            this.accountConnectionLabel.AutoSize = ((bool)(resources.GetObject("accountConnectionLabel.AutoSize")));
            this.accountConnectionLabel.BackColor = System.Drawing.Color.Transparent;
            this.accountConnectionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountConnectionLabel.Dock")));
            this.accountConnectionLabel.Enabled = ((bool)(resources.GetObject("accountConnectionLabel.Enabled")));
            this.accountConnectionLabel.Font = ((System.Drawing.Font)(resources.GetObject("accountConnectionLabel.Font")));
            this.accountConnectionLabel.Image = ((System.Drawing.Image)(resources.GetObject("accountConnectionLabel.Image")));
            this.accountConnectionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionLabel.ImageAlign")));
            this.accountConnectionLabel.ImageIndex = ((int)(resources.GetObject("accountConnectionLabel.ImageIndex")));
            this.accountConnectionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountConnectionLabel.ImeMode")));
            this.accountConnectionLabel.Location = ((System.Drawing.Point)(resources.GetObject("accountConnectionLabel.Location")));
            this.accountConnectionLabel.Name = "accountConnectionLabel";
            this.accountConnectionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountConnectionLabel.RightToLeft")));
            this.accountConnectionLabel.Size = ((System.Drawing.Size)(resources.GetObject("accountConnectionLabel.Size")));
            this.accountConnectionLabel.TabIndex = ((int)(resources.GetObject("accountConnectionLabel.TabIndex")));
            this.accountConnectionLabel.Text = resources.GetString("accountConnectionLabel.Text");
            this.accountConnectionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountConnectionLabel.TextAlign")));
            this.accountConnectionLabel.Visible = ((bool)(resources.GetObject("accountConnectionLabel.Visible")));
            // 
            // accountStatusLink
            // 
            this.accountStatusLink.AccessibleDescription = resources.GetString("accountStatusLink.AccessibleDescription");
            this.accountStatusLink.AccessibleName = resources.GetString("accountStatusLink.AccessibleName");
            this.accountStatusLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("accountStatusLink.Anchor")));
            this.accountStatusLink.AutoSize = ((bool)(resources.GetObject("accountStatusLink.AutoSize")));
            this.accountStatusLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("accountStatusLink.Dock")));
            this.accountStatusLink.Enabled = ((bool)(resources.GetObject("accountStatusLink.Enabled")));
            this.accountStatusLink.Font = ((System.Drawing.Font)(resources.GetObject("accountStatusLink.Font")));
            this.accountStatusLink.Image = ((System.Drawing.Image)(resources.GetObject("accountStatusLink.Image")));
            this.accountStatusLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountStatusLink.ImageAlign")));
            this.accountStatusLink.ImageIndex = ((int)(resources.GetObject("accountStatusLink.ImageIndex")));
            this.accountStatusLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("accountStatusLink.ImeMode")));
            this.accountStatusLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("accountStatusLink.LinkArea")));
            this.accountStatusLink.Location = ((System.Drawing.Point)(resources.GetObject("accountStatusLink.Location")));
            this.accountStatusLink.Name = "accountStatusLink";
            this.accountStatusLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("accountStatusLink.RightToLeft")));
            this.accountStatusLink.Size = ((System.Drawing.Size)(resources.GetObject("accountStatusLink.Size")));
            this.accountStatusLink.TabIndex = ((int)(resources.GetObject("accountStatusLink.TabIndex")));
            this.accountStatusLink.TabStop = true;
            this.accountStatusLink.Text = resources.GetString("accountStatusLink.Text");
            this.accountStatusLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("accountStatusLink.TextAlign")));
            this.accountStatusLink.Visible = ((bool)(resources.GetObject("accountStatusLink.Visible")));
            this.accountStatusLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.accountStatusLink_LinkClicked);
            // 
            // noAccountPanel
            // 
            this.noAccountPanel.AccessibleDescription = resources.GetString("noAccountPanel.AccessibleDescription");
            this.noAccountPanel.AccessibleName = resources.GetString("noAccountPanel.AccessibleName");
            this.noAccountPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noAccountPanel.Anchor")));
            this.noAccountPanel.AutoScroll = ((bool)(resources.GetObject("noAccountPanel.AutoScroll")));
            this.noAccountPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("noAccountPanel.AutoScrollMargin")));
            this.noAccountPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("noAccountPanel.AutoScrollMinSize")));
            this.noAccountPanel.BackColor = System.Drawing.Color.Transparent;
            this.noAccountPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("noAccountPanel.BackgroundImage")));
            this.noAccountPanel.Controls.Add(this.instructionLabel4);
            this.noAccountPanel.Controls.Add(this.instructionLabel3);
            this.noAccountPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noAccountPanel.Dock")));
            this.noAccountPanel.Enabled = ((bool)(resources.GetObject("noAccountPanel.Enabled")));
            this.noAccountPanel.Font = ((System.Drawing.Font)(resources.GetObject("noAccountPanel.Font")));
            this.noAccountPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noAccountPanel.ImeMode")));
            this.noAccountPanel.Location = ((System.Drawing.Point)(resources.GetObject("noAccountPanel.Location")));
            this.noAccountPanel.Name = "noAccountPanel";
            this.noAccountPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noAccountPanel.RightToLeft")));
            this.noAccountPanel.Size = ((System.Drawing.Size)(resources.GetObject("noAccountPanel.Size")));
            this.noAccountPanel.TabIndex = ((int)(resources.GetObject("noAccountPanel.TabIndex")));
            this.noAccountPanel.Text = resources.GetString("noAccountPanel.Text");
            this.noAccountPanel.Visible = ((bool)(resources.GetObject("noAccountPanel.Visible")));
            // 
            // instructionLabel4
            // 
            this.instructionLabel4.AccessibleDescription = resources.GetString("instructionLabel4.AccessibleDescription");
            this.instructionLabel4.AccessibleName = resources.GetString("instructionLabel4.AccessibleName");
            this.instructionLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("instructionLabel4.Anchor")));
            this.instructionLabel4.AutoSize = ((bool)(resources.GetObject("instructionLabel4.AutoSize")));
            this.instructionLabel4.BackColor = System.Drawing.Color.Transparent;
            this.instructionLabel4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("instructionLabel4.Dock")));
            this.instructionLabel4.Enabled = ((bool)(resources.GetObject("instructionLabel4.Enabled")));
            this.instructionLabel4.Font = ((System.Drawing.Font)(resources.GetObject("instructionLabel4.Font")));
            this.instructionLabel4.Image = ((System.Drawing.Image)(resources.GetObject("instructionLabel4.Image")));
            this.instructionLabel4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel4.ImageAlign")));
            this.instructionLabel4.ImageIndex = ((int)(resources.GetObject("instructionLabel4.ImageIndex")));
            this.instructionLabel4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("instructionLabel4.ImeMode")));
            this.instructionLabel4.Location = ((System.Drawing.Point)(resources.GetObject("instructionLabel4.Location")));
            this.instructionLabel4.Name = "instructionLabel4";
            this.instructionLabel4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("instructionLabel4.RightToLeft")));
            this.instructionLabel4.Size = ((System.Drawing.Size)(resources.GetObject("instructionLabel4.Size")));
            this.instructionLabel4.TabIndex = ((int)(resources.GetObject("instructionLabel4.TabIndex")));
            this.instructionLabel4.Text = resources.GetString("instructionLabel4.Text");
            this.instructionLabel4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel4.TextAlign")));
            this.instructionLabel4.Visible = ((bool)(resources.GetObject("instructionLabel4.Visible")));
            // 
            // instructionLabel3
            // 
            this.instructionLabel3.AccessibleDescription = resources.GetString("instructionLabel3.AccessibleDescription");
            this.instructionLabel3.AccessibleName = resources.GetString("instructionLabel3.AccessibleName");
            this.instructionLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("instructionLabel3.Anchor")));
            this.instructionLabel3.AutoSize = ((bool)(resources.GetObject("instructionLabel3.AutoSize")));
            this.instructionLabel3.BackColor = System.Drawing.Color.Transparent;
            this.instructionLabel3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("instructionLabel3.Dock")));
            this.instructionLabel3.Enabled = ((bool)(resources.GetObject("instructionLabel3.Enabled")));
            this.instructionLabel3.Font = ((System.Drawing.Font)(resources.GetObject("instructionLabel3.Font")));
            this.instructionLabel3.Image = ((System.Drawing.Image)(resources.GetObject("instructionLabel3.Image")));
            this.instructionLabel3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel3.ImageAlign")));
            this.instructionLabel3.ImageIndex = ((int)(resources.GetObject("instructionLabel3.ImageIndex")));
            this.instructionLabel3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("instructionLabel3.ImeMode")));
            this.instructionLabel3.Location = ((System.Drawing.Point)(resources.GetObject("instructionLabel3.Location")));
            this.instructionLabel3.Name = "instructionLabel3";
            this.instructionLabel3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("instructionLabel3.RightToLeft")));
            this.instructionLabel3.Size = ((System.Drawing.Size)(resources.GetObject("instructionLabel3.Size")));
            this.instructionLabel3.TabIndex = ((int)(resources.GetObject("instructionLabel3.TabIndex")));
            this.instructionLabel3.Text = resources.GetString("instructionLabel3.Text");
            this.instructionLabel3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel3.TextAlign")));
            this.instructionLabel3.Visible = ((bool)(resources.GetObject("instructionLabel3.Visible")));
            // 
            // instructionLabel2
            // 
            this.instructionLabel2.AccessibleDescription = resources.GetString("instructionLabel2.AccessibleDescription");
            this.instructionLabel2.AccessibleName = resources.GetString("instructionLabel2.AccessibleName");
            this.instructionLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("instructionLabel2.Anchor")));
            this.instructionLabel2.AutoSize = ((bool)(resources.GetObject("instructionLabel2.AutoSize")));
            this.instructionLabel2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("instructionLabel2.Dock")));
            this.instructionLabel2.Enabled = ((bool)(resources.GetObject("instructionLabel2.Enabled")));
            this.instructionLabel2.Font = ((System.Drawing.Font)(resources.GetObject("instructionLabel2.Font")));
            this.instructionLabel2.Image = ((System.Drawing.Image)(resources.GetObject("instructionLabel2.Image")));
            this.instructionLabel2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel2.ImageAlign")));
            this.instructionLabel2.ImageIndex = ((int)(resources.GetObject("instructionLabel2.ImageIndex")));
            this.instructionLabel2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("instructionLabel2.ImeMode")));
            this.instructionLabel2.Location = ((System.Drawing.Point)(resources.GetObject("instructionLabel2.Location")));
            this.instructionLabel2.Name = "instructionLabel2";
            this.instructionLabel2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("instructionLabel2.RightToLeft")));
            this.instructionLabel2.Size = ((System.Drawing.Size)(resources.GetObject("instructionLabel2.Size")));
            this.instructionLabel2.TabIndex = ((int)(resources.GetObject("instructionLabel2.TabIndex")));
            this.instructionLabel2.Text = resources.GetString("instructionLabel2.Text");
            this.instructionLabel2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel2.TextAlign")));
            this.instructionLabel2.Visible = ((bool)(resources.GetObject("instructionLabel2.Visible")));
            // 
            // instructionLabel1
            // 
            this.instructionLabel1.AccessibleDescription = resources.GetString("instructionLabel1.AccessibleDescription");
            this.instructionLabel1.AccessibleName = resources.GetString("instructionLabel1.AccessibleName");
            this.instructionLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("instructionLabel1.Anchor")));
            this.instructionLabel1.AutoSize = ((bool)(resources.GetObject("instructionLabel1.AutoSize")));
            this.instructionLabel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("instructionLabel1.Dock")));
            this.instructionLabel1.Enabled = ((bool)(resources.GetObject("instructionLabel1.Enabled")));
            this.instructionLabel1.Font = ((System.Drawing.Font)(resources.GetObject("instructionLabel1.Font")));
            this.instructionLabel1.Image = ((System.Drawing.Image)(resources.GetObject("instructionLabel1.Image")));
            this.instructionLabel1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel1.ImageAlign")));
            this.instructionLabel1.ImageIndex = ((int)(resources.GetObject("instructionLabel1.ImageIndex")));
            this.instructionLabel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("instructionLabel1.ImeMode")));
            this.instructionLabel1.Location = ((System.Drawing.Point)(resources.GetObject("instructionLabel1.Location")));
            this.instructionLabel1.Name = "instructionLabel1";
            this.instructionLabel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("instructionLabel1.RightToLeft")));
            this.instructionLabel1.Size = ((System.Drawing.Size)(resources.GetObject("instructionLabel1.Size")));
            this.instructionLabel1.TabIndex = ((int)(resources.GetObject("instructionLabel1.TabIndex")));
            this.instructionLabel1.Text = resources.GetString("instructionLabel1.Text");
            this.instructionLabel1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel1.TextAlign")));
            this.instructionLabel1.Visible = ((bool)(resources.GetObject("instructionLabel1.Visible")));
            // 
            // balloonTip
            // 
            this.balloonTip.AutoCloseTimeOut = 15;
            this.balloonTip.Enabled = false;
            // 
            // RemoteAccessPanel
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.noAccountPanel);
            this.DockPadding.All = 4;
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "RemoteAccessPanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.SelectedSnapshot = new System.WeakReference[0];
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Title = "Web Access";
            this.Controls.SetChildIndex(this.topPanel, 0);
            this.Controls.SetChildIndex(this.grid, 0);
            this.Controls.SetChildIndex(this.noAccountPanel, 0);
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.accountPanel.ResumeLayout(false);
            this.noAccountPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
