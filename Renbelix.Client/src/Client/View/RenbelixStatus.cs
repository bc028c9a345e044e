/*
 * A WinForms status panel that listens for PropertyChanged events on a root node and on its
 * discovery, renbelix and activity child nodes, and shows the sync state in a title, a progress
 * control and a label. Each event only sets the GoOn event. A background thread waits on it,
 * pauses, then marshals one refresh onto the UI thread. Attach must run before refreshes show
 * anything, and Detach removes the subscriptions. A title change raises ChangeTitle, and a click
 * on the desktop check box raises ChangeDock instead of changing the box.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Core;
using System.ComponentModel;

namespace Renbelix.Client.View
{
  public class RenbelixStatus : System.Windows.Forms.UserControl
  {
    private System.EventHandler changeDock;
    private System.EventHandler changeTitle;

    private Renbelix.Controls.FileProgress fileProgress;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.CheckBox desktopCheck;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Set by Attach and cleared by Detach; while false, OnUpdateStatus returns without touching
    /// the child controls.
    /// </summary>
    private bool attached = false;
    private bool desktop = false;
    private Color startColor;
    private Color endColor;

    private RootNode root;
    private RenbelixNode renbelix;
    private ActivityNode activity;
    private DiscoveryNode discovery;
    private string titleString;
    /// <summary>
    /// Label text used when no transfer is visible; starts as the localized "none" string.
    /// </summary>
    private string lastAction;
    
    private Thread updater = null;
    private ManualResetEvent GoOn = null;

    public RenbelixStatus()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      lastAction = Res.Resources.GetString("Generic.None");
            
      GoOn = new ManualResetEvent(false);
      // A background thread, so its endless wait loop does not keep the process alive after the
      // forms close.
      updater = new Thread(new ThreadStart(Updater));
      updater.Priority = ThreadPriority.Normal;
      updater.IsBackground = true;
      updater.Start();
    }

    /// <summary>
    /// The label changes only on the next refresh, at least 200ms later, not during this call.
    /// </summary>
    public void SetLastAction(string action)
    {
      lastAction = action;
      UpdateStatus();
    }

    public void UpdateStatus()
    {
      GoOn.Set();
    }

    /// <summary>
    /// Called again from the root and discovery handlers to rebind children that were replaced.
    /// Each child is compared by reference, so an unchanged node keeps its single subscription.
    /// </summary>
    public void Attach(RootNode root)
    {
      lock (this)
      {
        if (root == null)
        {
          Detach();
          return;
        }
      
        if (this.root != root)
        {
          this.root = root;
          this.root.PropertyChanged += new ENode.PropertyChangedHandler(root_PropertyChanged);
        }
        
        if (!Object.ReferenceEquals(discovery, this.root.DiscoveryNode))
        {
          if (discovery != null)
            discovery.PropertyChanged -= new ENode.PropertyChangedHandler(discovery_PropertyChanged);
          discovery = this.root.DiscoveryNode;
          if (discovery != null)
            discovery.PropertyChanged += new ENode.PropertyChangedHandler(discovery_PropertyChanged);
        }
        
        if (!Object.ReferenceEquals(renbelix, this.root.RenbelixNode))
        {
          if (renbelix != null)
            renbelix.PropertyChanged -= new ENode.PropertyChangedHandler(renbelix_PropertyChanged);
          renbelix = this.root.RenbelixNode;
          if (renbelix != null)
            renbelix.PropertyChanged += new ENode.PropertyChangedHandler(renbelix_PropertyChanged);
        }

        if (!Object.ReferenceEquals(activity, this.root.ActivityNode))
        {
          if (activity != null)
            activity.PropertyChanged -= new ENode.PropertyChangedHandler(activity_PropertyChanged);
          activity = this.root.ActivityNode;
          if (activity != null)
          {
            activity.PropertyChanged += new ENode.PropertyChangedHandler(activity_PropertyChanged);
            // Seeds the label from the activity node's latest entry, so a fresh attach does not
            // show "none" when history exists.
            if (activity.NumChildren > 0)
              SetLastAction(activity.LastAction.LogText);
          }
        }
        
        attached = true;
      }
    }

    public void Detach()
    {
      // Unsubscribes children before the root; a second call does nothing because attached is
      // already false.
      if (attached)
      {
        if (activity != null)
        {
          activity.PropertyChanged -= new ENode.PropertyChangedHandler(activity_PropertyChanged);
          activity = null;
        }

        if (renbelix != null)
        {
          renbelix.PropertyChanged -= new ENode.PropertyChangedHandler(renbelix_PropertyChanged);
          renbelix = null;
        }

        if (discovery != null)
        {
          discovery.PropertyChanged -= new ENode.PropertyChangedHandler(discovery_PropertyChanged);
          discovery = null;
        }

        if (root != null)
        {
          root.PropertyChanged -= new ENode.PropertyChangedHandler(root_PropertyChanged);
          root = null;
        }

        attached = false;
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Unsubscribing first stops node events from queueing refreshes on a disposed control.
        Detach();
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (!ClientRectangle.IsEmpty)
      {
        // In vertical mode the first color is at the top, so Res.Resources.BackgroundEndColor
        // paints the top edge and BackgroundStartColor the bottom.
        LinearGradientBrush b = new LinearGradientBrush(this.ClientRectangle, Res.Resources.BackgroundEndColor, Res.Resources.BackgroundStartColor, LinearGradientMode.Vertical);
        e.Graphics.FillRectangle(b, ClientRectangle);
        b.Dispose();
      }
    }

    //
    // We are interested in these events so we can let the container of
    // this control know these values have changed
    //
    public event System.EventHandler ChangeDock
    {
      add
      {
        // Locking on this makes add and remove share the same lock as Attach and the refresh.
        lock (this)
        {
          changeDock += value;
        }
      }
      remove
      {
        lock (this)
        {
          changeDock -= value;
        }
      }
    }

    public event EventHandler ChangeTitle
    {
      add
      {
        lock (this)
        {
          changeTitle += value;
        }
      }
      remove
      {
        lock (this)
        {
          changeTitle -= value;
        }
      }
    }

    public bool DockDesktop
    {
      get { return desktop; }
      // Since desktop already equals value, the CheckedChanged handler that follows sees no
      // difference and raises no ChangeDock for a programmatic set.
      set { desktop = value; desktopCheck.Checked = value; }
    }

    [DefaultValue((string)null)]
    [Browsable(false)]
    public string Title
    {
      get { return titleString; }
      set
      {
        // Refreshes set the title every time; the comparison keeps ChangeTitle from firing when
        // the text is the same.
        if (!value.Equals(titleString))
        {
          titleString = value;
          if (changeTitle != null)
            changeTitle(this, EventArgs.Empty);
        }
      }
    }

    [Category("Appearance")]
    [Description("The starting background color for this panel.")]
    public Color BackgroundStartColor
    {
      get { return startColor; }
      set { startColor = value; }
    }

    [Category("Appearance")]
    [Description("The end background color for this panel.")]
    public Color BackgroundEndColor
    {
      get { return endColor; }
      set { endColor = value; }
    }

    /// <summary>
    /// A click never changes the state by itself. With desktop false, a click makes Checked true,
    /// so the box is put back to false (that nested event sees equal values and stops) and
    /// ChangeDock is raised for the container to handle.
    /// </summary>
    private void desktopCheck_CheckedChanged(object sender, EventArgs e)
    {
      if (desktopCheck.Checked != desktop)
      {
        desktopCheck.Checked = desktop;
        if (changeDock != null)
          changeDock(this, EventArgs.Empty);
      }
    }

    private void root_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      // A "SuggestedRoot" change, or any property ending in "Node", may mean a child node was
      // swapped, so Attach rebinds before the refresh.
      if ((property == "SuggestedRoot") || property.EndsWith("Node"))
        Attach(root);
      UpdateStatus();
    }
    
    private void discovery_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      // A discovery State change can replace other child nodes, so the bindings are rebuilt.
      if (property == "State")
        Attach(root);
      UpdateStatus();
    }
    
    private void renbelix_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      UpdateStatus();
    }

    private void activity_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      // Activity entries with the backup-file code are skipped, so the label keeps the previous
      // action.
      if (property == "LastAction" && activity.LastAction.LogEntry.Code != "FileMover.BackupFile")
        SetLastAction(activity.LastAction.LogText);
    }
    
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenbelixStatus));
      this.desktopCheck = new System.Windows.Forms.CheckBox();
      this.fileProgress = new Renbelix.Controls.FileProgress();
      this.statusLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // desktopCheck
      // 
      this.desktopCheck.AccessibleDescription = resources.GetString("desktopCheck.AccessibleDescription");
      this.desktopCheck.AccessibleName = resources.GetString("desktopCheck.AccessibleName");
      this.desktopCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("desktopCheck.Anchor")));
      this.desktopCheck.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("desktopCheck.Appearance")));
      this.desktopCheck.AutoCheck = true;
      this.desktopCheck.BackColor = System.Drawing.Color.Transparent;
      this.desktopCheck.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("desktopCheck.BackgroundImage")));
      this.desktopCheck.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("desktopCheck.CheckAlign")));
      this.desktopCheck.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("desktopCheck.Dock")));
      this.desktopCheck.Enabled = ((bool)(resources.GetObject("desktopCheck.Enabled")));
      this.desktopCheck.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("desktopCheck.FlatStyle")));
      this.desktopCheck.Font = ((System.Drawing.Font)(resources.GetObject("desktopCheck.Font")));
      this.desktopCheck.Image = ((System.Drawing.Image)(resources.GetObject("desktopCheck.Image")));
      this.desktopCheck.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("desktopCheck.ImageAlign")));
      this.desktopCheck.ImageIndex = ((int)(resources.GetObject("desktopCheck.ImageIndex")));
      this.desktopCheck.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("desktopCheck.ImeMode")));
      this.desktopCheck.Location = ((System.Drawing.Point)(resources.GetObject("desktopCheck.Location")));
      this.desktopCheck.Name = "desktopCheck";
      this.desktopCheck.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("desktopCheck.RightToLeft")));
      this.desktopCheck.Size = ((System.Drawing.Size)(resources.GetObject("desktopCheck.Size")));
      this.desktopCheck.TabIndex = ((int)(resources.GetObject("desktopCheck.TabIndex")));
      this.desktopCheck.Text = resources.GetString("desktopCheck.Text");
      this.desktopCheck.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("desktopCheck.TextAlign")));
      this.desktopCheck.Visible = ((bool)(resources.GetObject("desktopCheck.Visible")));
      this.desktopCheck.CheckedChanged += new System.EventHandler(this.desktopCheck_CheckedChanged);
      // 
      // fileProgress
      // 
      this.fileProgress.AccessibleDescription = resources.GetString("fileProgress.AccessibleDescription");
      this.fileProgress.AccessibleName = resources.GetString("fileProgress.AccessibleName");
      this.fileProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fileProgress.Anchor")));
      this.fileProgress.AutoScroll = ((bool)(resources.GetObject("fileProgress.AutoScroll")));
      this.fileProgress.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fileProgress.AutoScrollMargin")));
      this.fileProgress.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fileProgress.AutoScrollMinSize")));
      this.fileProgress.BackColor = System.Drawing.Color.Transparent;
      this.fileProgress.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fileProgress.BackgroundImage")));
      this.fileProgress.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fileProgress.Dock")));
      this.fileProgress.Enabled = ((bool)(resources.GetObject("fileProgress.Enabled")));
      this.fileProgress.Filename = "";
      this.fileProgress.Font = ((System.Drawing.Font)(resources.GetObject("fileProgress.Font")));
      this.fileProgress.FreeColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.fileProgress.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fileProgress.ImeMode")));
      this.fileProgress.Location = ((System.Drawing.Point)(resources.GetObject("fileProgress.Location")));
      this.fileProgress.Name = "fileProgress";
      this.fileProgress.Progress = 0;
      this.fileProgress.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fileProgress.RightToLeft")));
      this.fileProgress.Size = ((System.Drawing.Size)(resources.GetObject("fileProgress.Size")));
      this.fileProgress.TabIndex = ((int)(resources.GetObject("fileProgress.TabIndex")));
      this.fileProgress.Text = resources.GetString("fileProgress.Text");
      this.fileProgress.UsedColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.fileProgress.Visible = ((bool)(resources.GetObject("fileProgress.Visible")));
      // 
      // statusLabel
      // 
      this.statusLabel.AccessibleDescription = resources.GetString("statusLabel.AccessibleDescription");
      this.statusLabel.AccessibleName = resources.GetString("statusLabel.AccessibleName");
      this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("statusLabel.Anchor")));
      this.statusLabel.AutoSize = ((bool)(resources.GetObject("statusLabel.AutoSize")));
      this.statusLabel.BackColor = System.Drawing.Color.Transparent;
      this.statusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("statusLabel.Dock")));
      this.statusLabel.Enabled = ((bool)(resources.GetObject("statusLabel.Enabled")));
      this.statusLabel.Font = ((System.Drawing.Font)(resources.GetObject("statusLabel.Font")));
      this.statusLabel.Image = ((System.Drawing.Image)(resources.GetObject("statusLabel.Image")));
      this.statusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("statusLabel.ImageAlign")));
      this.statusLabel.ImageIndex = ((int)(resources.GetObject("statusLabel.ImageIndex")));
      this.statusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("statusLabel.ImeMode")));
      this.statusLabel.Location = ((System.Drawing.Point)(resources.GetObject("statusLabel.Location")));
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("statusLabel.RightToLeft")));
      this.statusLabel.Size = ((System.Drawing.Size)(resources.GetObject("statusLabel.Size")));
      this.statusLabel.TabIndex = ((int)(resources.GetObject("statusLabel.TabIndex")));
      this.statusLabel.Text = resources.GetString("statusLabel.Text");
      this.statusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("statusLabel.TextAlign")));
      this.statusLabel.Visible = ((bool)(resources.GetObject("statusLabel.Visible")));
      // 
      // RenbelixStatus
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.fileProgress);
      this.Controls.Add(this.desktopCheck);
      this.Controls.Add(this.statusLabel);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "RenbelixStatus";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.ResumeLayout(false);

    }
    #endregion

    private void Updater()
    {
      while (true)
      {
        // The event stays set until OnUpdateStatus resets it, so a Set that arrives during the
        // sleep causes no second pass.
        GoOn.WaitOne();
        // Waiting here after the signal lets a burst of property changes within 200ms fold into
        // one refresh, because the event is only reset when the refresh starts.
        Thread.Sleep(200); // let it run another 200ms, for multiple updates
        OnUpdateStatus();
      }
    }

    /// <summary>
    /// Runs on the updater thread first; Invoke re-enters on the UI thread and blocks the updater
    /// until that refresh ends.
    /// </summary>
    private void OnUpdateStatus()
    {
      if (InvokeRequired)
      {
        Invoke(new Invoker.V(OnUpdateStatus));
        return;
      }
      lock (this)
      {
        // Reset happens before the refresh reads node state, so any Set that arrives during the
        // refresh leads to another refresh.
        GoOn.Reset();
        try
        {
          if (!attached)
            return;
            
          if (renbelix == null)
          {
            fileProgress.Filename = null;
            statusLabel.Text = Res.Resources.GetString("RenbelixStatus.Status.NoRenbelix");
            Title = Res.Resources.GetString("RenbelixStatus.Title.NoRenbelix");
          }
          else
          {
            // Title example: UnSynchCount 0 gives the all-synced text with free disk and last sync
            // time; UnSynchCount 3 gives the not-synced text with 3 and the free disk.
            if (renbelix.UnSynchCount == 0)
              Title = Res.Resources.Format("RenbelixStatus.Title.Renbelix.AllSync", renbelix.DiskFree, SortableDate.ToString(renbelix.LastSynchTime));
            else
              Title = Res.Resources.Format("RenbelixStatus.Title.Renbelix.NotSync", renbelix.UnSynchCount, renbelix.DiskFree);
            
            fileProgress.Filename = renbelix.TransferFile;
            fileProgress.Progress = renbelix.TransferFileProgress;
            
            // The label shows either the transferring message or the last action, depending on
            // whether the progress control is visible after the new filename and progress are set.
            if (fileProgress.Visible)
              statusLabel.Text = Res.Resources.GetString("RenbelixStatus.Status.Transferring");
            else
              statusLabel.Text = Res.Resources.Format("RenbelixStatus.Status.LastActivity", lastAction);
          }
        }
        catch (Exception ex)
        {
          // The exception is passed to the engine instead of being thrown into Invoke, so the
          // updater thread keeps looping.
          Engine.GetEngine().UnexpectedException(ex);
        }
      
      }
    }
  }
}
