/*
 * Hosts one GridPanel at a time for the currently selected ENode and keeps the surrounding chrome
 * in step with it: back/forward history, the Up button, the group-by combo, the drop-down path
 * tree, the left tab strip and the task items. Callers pass a RootNode to SetRoot(RootNode) and
 * then call SetRoot() to land on its suggested node. Every navigation funnels into MoveToNode. It
 * detaches the old panel, records history, builds or reuses a panel through PanelForNode, attaches
 * it, refreshes the chrome and raises NewPanel. Each panel's Navigate and ContextChange events
 * feed back into MoveToNode and panel_ContextChange. A socket, pipe or remoting failure reattaches
 * the service and schedules a fresh SetRoot.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.Editors;
using Renbelix.Channels.Pipe;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Res;
using Renbelix.Win32;

using TreeNode = System.Windows.Forms.TreeNode;
using TabItem = DevComponents.DotNetBar.TabItem;

namespace Renbelix.Client.View
{
	public class Navigator : UserControl
	{
    /// <summary>
    /// Derived on demand from the nodes the root currently exposes, and consulted by CheckTab to
    /// decide which tabs may be shown.
    /// </summary>
    private enum AppState
    {
      Service,
      Discovery,
      Connected
    }

    /// <summary>
    /// True while panel_ContextChange changes tab visibility and selection, so that
    /// tabStrip_SelectedTabChanged ignores those programmatic changes instead of starting another
    /// MoveToNode.
    /// </summary>
    private bool settingTabs = false;

    public Navigator()
		{
			InitializeComponent();

      // Registers the shared "arrow" icon that SetTaskState later looks up with ForSpecial for
      // task buttons that have no image of their own.
      dropTree.ImageList = Resources.ShellImages.SmallIcons;
      Resources.ShellImages.AddSpecial("arrow", Resources.GetBitmap("Arrow_16_{0}.png"), Resources.GetBitmap("Arrow_16_{0}.png"), "Arrow");
      // Kept as a single instance so that UnloadPanel can unsubscribe the same delegate that
      // LoadPanel subscribed.
      navigateHandler = new EventHandler(currentPanel_Navigate);

      // These ItemData strings are the keys that CheckTab, Panel.QueryContext and
      // tabStrip_SelectedTabChanged switch on, so each one must match the case labels there.
      welcomeActivity.ItemData = "welcomeActivity";
      welcomeAddressBook.ItemData = "welcomeAddressBook";
      welcomeBackups.ItemData = "welcomeBackups";
      welcomeDiscovery.ItemData = "welcomeDiscovery";
      welcomeRenbelix.ItemData = "welcomeRenbelix";
      welcomeRemoteAccess.ItemData = "welcomeRemoteAccess";
      welcomeSharing.ItemData = "welcomeSharing";
      welcomeService.ItemData = "welcomeService";
    }

    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

    protected override void OnSystemColorsChanged(EventArgs e)
    {
      base.OnSystemColorsChanged(e);
      // Copies the title bar's theme colors into the shared Resources and pushes them to the
      // current panel, so the panel's gradient follows system color changes.
      Resources.BackgroundStartColor = manager.GetItemBar(manager.GetItem("panelTitle")).ColorScheme.BarBackground2;
      Resources.BackgroundEndColor = manager.GetItemBar(manager.GetItem("panelTitle")).ColorScheme.BarBackground;

      if (Panel != null)
      {
        Panel.BackgroundStartColor = Resources.BackgroundStartColor;
        Panel.BackgroundEndColor = Resources.BackgroundEndColor;
        Panel.Invalidate();
      }
    }
    
    protected override void OnLoad(EventArgs e)
    {
	    base.OnLoad (e);
      // Seeds the shared gradient colors on first load, before any panel reads them.
      Resources.BackgroundStartColor = manager.GetItemBar(manager.GetItem("panelTitle")).ColorScheme.BarBackground2;
      Resources.BackgroundEndColor = manager.GetItemBar(manager.GetItem("panelTitle")).ColorScheme.BarBackground;

      // Turns the description label into a wrapping block of fixed height 70, so long panel
      // descriptions break onto several lines instead of stretching the bar.
      LabelItem descriptionText = manager.GetItem("descriptionText", true) as LabelItem;
      if (descriptionText != null)
      {
        descriptionText.Stretch = true;
        descriptionText.WordWrap = true;
        descriptionText.Height = 70;
        manager.GetItemBar(descriptionText).RecalcLayout();
      }
      // Sets the description bar's gradient angle to 270 and relayouts it.
      manager.GetItemBar(descriptionText).ColorScheme.BarBackgroundGradientAngle = 270;
      manager.GetItemBar(descriptionText).RecalcLayout();
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged (e);
      // Re-parents the drop tree onto this control every time the navigator itself is re-parented.
      dropTree.Parent = this;
    }

    /// <summary>
    /// Moves the PropertyChanged subscription from the old root to the new one, so only one root at
    /// a time can trigger tab refreshes. It does not navigate; SetRoot() must follow.
    /// </summary>
    public void SetRoot(RootNode root)
    {
      if (this.root != null)
        this.root.PropertyChanged -= new ENode.PropertyChangedHandler(root_PropertyChanged);
      this.root = root;
      this.root.PropertyChanged += new ENode.PropertyChangedHandler(root_PropertyChanged);
    }

    /// <summary>
    /// Empties both history lists and moves to root.SuggestedRoot with record false, so the new
    /// session starts with Back and Forward disabled. It is also the fallback when a history path
    /// no longer resolves, and after a remoting failure.
    /// </summary>
    public void SetRoot()
    {
      BaseItem navigateBack = manager.GetItem("navigateBack");
      navigateBack.SubItems.Clear();
      manager.GetItem("navigateForward").SubItems.Clear();
      manager.GetItemBar(navigateBack).RecalcLayout();

      MoveToNode(root.SuggestedRoot, false);
    }

    /// <summary>
    /// Navigates only when the path lies inside a share and also resolves to a node; otherwise the
    /// call does nothing.
    /// </summary>
    public void Inspect(string path)
    {
      ShareNode sn = root.ExploreNode.ShareForFilePath(path);
      if (sn != null)
      {
        ENode node = root.ExploreNode.ForFilePath(path);
        if (node != null)
        {
          MoveToNode(node, true);
        }
      }
    }

    /// <summary>
    /// Raises a click on the toolbar item, so programmatic navigation takes exactly the same route
    /// through manager_ItemClick as a user click.
    /// </summary>
    public void GoBack()
    {
      manager.GetItem("navigateBack", true).RaiseClick();
    }

    public void GoForward()
    {
      manager.GetItem("navigateForward", true).RaiseClick();
    }

    public void GoUp()
    {
      manager.GetItem("navigateUp", true).RaiseClick();
    }

    public void ViewRefresh()
    {
      manager.GetItem("viewRefresh", true).RaiseClick();
    }

    /// <summary>
    /// Lets MoveToNode re-post itself to the UI thread with the same arguments.
    /// </summary>
    private delegate void MoveToDelegate(ENode node, bool record);

    /// <summary>
    /// Moves the view to the given node. It returns early on null, refreshes the root when the node
    /// no longer belongs to a tree, marshals to the UI thread if needed, and does nothing when the
    /// node is already shown. Pass record true to push the current node onto Back.
    /// </summary>
    public void MoveToNode(ENode node, bool record)
    {
      if (node == null)
        return;

      // A node whose RootNode can no longer be found belongs to a stale tree. The root is updated
      // instead of navigating.
      if (RootNode.Of(node) == null)
      {
        // The last root we had is no longer valid, update them all.
        root.Update();
        return;
      }

      // From another thread, the call is queued with BeginInvoke and returns at once; the checks
      // run again on the UI thread when the queued call executes.
      if (InvokeRequired)
      {
        MoveToDelegate deleg = new MoveToDelegate(MoveToNode);
        BeginInvoke(deleg, new object[] {node, record});
      }
      else if (currentPanel == null || node != currentPanel.Node)
      {
        if (Tracer.NAVIGATOR) {
          ArrayList classList = new ArrayList(Controls.Count);
          foreach (Control c in Controls)
            classList.Add(c.GetType().ToString());
          Tracer.Trace("Moving to node: ", node, ", controls=", classList);
        }

        // Everything below runs only when no panel exists or the node differs from the one the
        // panel already shows.
        try {
          // The same lock guards the NewPanel add and remove accessors.
          lock (this) {
            BaseItem forward = manager.GetItem("navigateForward");
            BaseItem back = manager.GetItem("navigateBack");
            BaseItem up = manager.GetItem("navigateUp");
            BaseItem view = manager.GetItem("viewMode");

            // Save state of last node
            if (Panel != null) {
              // Captured before Detach so the history entry and the type comparison below still
              // refer to the node that was shown.
              ENode lastNode = Panel.Node;
              try {
                Panel.Detach();
              } catch (Exception) {
                throw;
              }
              // A panel is reused when the new node has the same runtime type as the old one.
              // Otherwise it is unloaded, so that LoadPanel below builds the matching panel.
              if (lastNode.GetType() != node.GetType())
                UnloadPanel();

              // A new history entry clears Forward, as a browser does. The entry's text is the
              // node path that NavigateHistory resolves, and its Tag holds the selection snapshot
              // to restore.
              if (record && lastNode != null && lastNode.Parent != null) {
                forward.SubItems.Clear();
                ButtonItem historyItem = new ButtonItem("navigateToPath", lastNode.Path);
                historyItem.Category = "Navigate";
                historyItem.Tag = lastNode["SelectedSnapshot"];
                // Newest entries go first, and the list is trimmed to 15. A 16th insert drops
                // whatever has been pushed to index 15, which is the oldest entry.
                back.SubItems.Insert(0, historyItem);

                // Remove extra history units
                while (back.SubItems.Count > 15)
                  back.SubItems.RemoveAt(15);

                manager.GetItemBar(back).RecalcLayout();
              }
            }

            // PanelForNode returns null for VersionNode, ShareNode and ContactNode. Navigation
            // then stops with no panel loaded.
            if (Panel == null)
              LoadPanel(PanelForNode(node));
            if (Panel == null) {
              Tracer.TraceIf(Tracer.NAVIGATOR, "MoveToNode - PanelForNode(...) is null, bailing");
              return;
            }

            Panel.Attach(node);

            // Back and Forward follow their list counts. Up is disabled only when the node's
            // direct parent is the root itself.
            forward.Enabled = forward.SubItems.Count > 0;
            back.Enabled = back.SubItems.Count > 0;
            up.Enabled = node.Parent != root;

            // These steps read Panel.Node and Panel.GroupBy, so they must run after Attach. A path
            // tree failure is logged and does not stop the move.
            UpdateFilters();
            try {
              UpdatePathTree();
            } catch (Exception ex) {
              Engine.SuspiciousException(ex);
              // Not too big a deal, at least we can keep moving forward.
            }
            // Recomputes tab and task-item states for the new panel, then notifies listeners and
            // gives the panel focus.
            panel_ContextChange(null, EventArgs.Empty);

            OnNewPanel();

            SetPanelFocus();
          }
        } catch (SocketException t) {
          // Network, pipe and remoting failures are all treated as a lost service connection.
          HandleRemotingException(t);
        } catch (PipeIOException t) {
          HandleRemotingException(t);
        } catch (RemotingException t) {
          HandleRemotingException(t);
        } catch (Exception ex) {
          Engine.GetEngine().UnexpectedException(ex);
        }
      }
    }

    /// <summary>
    /// Reports the exception, reattaches the root to the service, then asks Invoker to run SetRoot
    /// with a delay argument of 300, so the view is rebuilt from the reattached root.
    /// </summary>
    private void HandleRemotingException(Exception ex)
    {
      Engine.SuspiciousException(ex);
      root.ReattachService();
      Invoker.Invoke(new Invoker.V(SetRoot), 300);
    }

    private EventHandler newPanelHandler;

    /// <summary>
    /// The add and remove accessors lock on this, the same lock MoveToNode holds while it raises
    /// the event.
    /// </summary>
    public event EventHandler NewPanel {
      add {
        lock (this)  {newPanelHandler += value;}
      }
      remove {
        lock (this)  {newPanelHandler -= value;}
      }
    }

    /// <summary>
    /// The sender passed to handlers is the newly loaded panel, not the navigator.
    /// </summary>
    protected void OnNewPanel()
    {
      if (newPanelHandler != null)  {
        newPanelHandler(Panel, EventArgs.Empty);
      }
    }

    [Browsable(false)]
    private AppState State {
      get {
        // RenbelixNode wins when both it and DiscoveryNode exist: Connected, then Discovery, then
        // Service.
        if (root.RenbelixNode == null) {
          if (root.DiscoveryNode != null)
            return AppState.Discovery;
          else
            return AppState.Service;
        } else {
          return AppState.Connected;
        }
      }
    }

    /// <summary>
    /// These three properties mirror the Enabled flags that MoveToNode sets from the history lists
    /// and the parent check.
    /// </summary>
    [Browsable(false)]
    public bool CanGoBack
    {
      get { return manager.GetItem("navigateBack").Enabled; }
    }

    [Browsable(false)]
    public bool CanGoForward
    {
      get { return manager.GetItem("navigateForward").Enabled; }
    }

    [Browsable(false)]
    public bool CanGoUp
    {
      get { return manager.GetItem("navigateUp").Enabled; }
    }

    [Browsable(false)]
    public GridPanel Panel
    {
      get { return currentPanel; }
    }

    private RootNode root;
    private EventHandler navigateHandler;
    private GridPanel currentPanel;

    /// <summary>
    /// Only a change to DeveloperMode matters here. It re-evaluates tabs and task items with null
    /// arguments, which panel_ContextChange ignores.
    /// </summary>
    private void root_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
    {
      if (property == "DeveloperMode")
      {
        panel_ContextChange(null, null);
      }
    }

    /// <summary>
    /// Routes every toolbar and menu click by the item's Category, then its Name. Clicks are
    /// dropped while no panel is loaded.
    /// </summary>
    private void manager_ItemClick(object sender, EventArgs e)
    {
      BaseItem item = sender as BaseItem;
      if (item == null || Panel == null)
        return;

      switch (item.Category) {

        case "View":
          switch (item.Name) {
          case "viewRefresh":
            {
              // Shows the wait cursor only around the synchronous refresh command, then returns.
              Cursor = Cursors.WaitCursor;
              Panel.ExecuteCommand(item.Name);
              Cursor = Cursors.Default;
              return;
            }

          case "viewGroup":
            {
              // The selected combo entry's Tag holds the column name that UpdateFilters stored, so
              // grouping switches to that column.
              ComboItem ci = (ComboItem)((ComboBoxItem)item).SelectedItem;
              Panel.GroupBy = ci.Tag as string;
              break;
            }

          case "viewFilter":
            break;
          }
          break;

        case "Navigate":
          switch (item.Name) {
            case "navigateUp":
              // Up climbs to the nearest navigable ancestor. For example, a file inside a
              // non-navigable folder goes to that folder's parent. Nothing happens when the climb
              // reaches the root or runs out.
              ENode upNode = Panel.Node.Parent;
              while (upNode != null && !upNode.Navigable)
                upNode = upNode.Parent;
              if (upNode != null && upNode != root) {
                MoveToNode(upNode, true);
              }
              break;

            case "navigateToPath":
              // A history entry was picked from a dropdown. Clicking the Back or Forward button
              // itself takes that list's newest entry at index 0.
              NavigateHistory(item);
              break;

            case "navigateForward":
            case "navigateBack":
              if (item.SubItems.Count > 0)
                NavigateHistory(item.SubItems[0]);
              break;
          }
          break;

        case "File":
        case "Support":
        case "Help":
        case "Welcome":
        case "Renbelix":
        case "Backup":
        case "Access":
        case "Share":
        case "Folder":
        case "Version":
        case "Problem":
        case "Address":
        default:
          // A leaf item is sent to the panel as a command named after the item. A button with
          // children opens its menu just below the button, using the left dock site as the
          // coordinate origin.
          if (item.SubItems.Count == 0) {
            // It's just a straight command
            Panel.ExecuteCommand(item.Name);
          } else if (item is ButtonItem) {
            // Pop up a menu
            ButtonItem btn = item as ButtonItem;
            btn.PopupMenu(barLeftDockSite.PointToScreen(new Point(btn.DisplayRectangle.Left, btn.DisplayRectangle.Bottom)));
          }
          break;
      }
    }

    /// <summary>
    /// Panels raise Navigate with the target ENode as the sender; any other sender is ignored.
    /// </summary>
    private void currentPanel_Navigate(object sender, EventArgs e)
    {
      ENode node = sender as ENode;
      if (node != null) {
        MoveToNode(node, true);
      }
    }

    private void dropTree_SelectionMade(object sender, EventArgs e)
    {
      // The Tag is the ENode that TNodeFor stored on the tree node.
      MoveToNode((ENode)dropTree.SelectedNode.Tag, true);
      SetPanelFocus();
    }

    /// <summary>
    /// Shows a tab only when CheckTab allows it for the current state and the panel answers Normal
    /// or Selected; Selected also makes it the active tab. It then updates the title, the
    /// description and the task items.
    /// </summary>
    private void panel_ContextChange(object sender, EventArgs e)
    {
      if (Panel == null)
        return;

      // Timestamp used only by the profiling trace at the end of the method.
      int start1 = Environment.TickCount;
      Bar bar = manager.GetItemBar(manager.GetItem("panelTitle"));
      if (bar == null)
        return;

      settingTabs = true;
      foreach (TabItem tabItem in tabStrip.Tabs) {
        string tab = tabItem.ItemData as string;
        GridPanel.TaskState ts = GridPanel.TaskState.Hidden;
        // Tabs that CheckTab rejects stay Hidden without asking the panel. A QueryContext failure
        // is reported and falls back to Normal.
        if (CheckTab(tab)) {
          try {
            ts = Panel.QueryContext(tab);
          } catch (Exception exception) {
            Engine.GetEngine().UnexpectedException(exception);
            Tracer.FormatIf(Tracer.NAVIGATOR, "Panel.QueryContext threw '{0}', returning TaskState.Normal", exception.Message);
            ts = GridPanel.TaskState.Normal;
          }
        }

        switch (ts) {
          case GridPanel.TaskState.Normal:
            if (!tabItem.Visible)
              tabItem.Visible = true;
            break;
          case GridPanel.TaskState.Selected:
            if (!tabItem.Visible)
              tabItem.Visible = true;
            if (tabStrip.SelectedTab != tabItem)
              tabStrip.SelectedTab = tabItem;
            break;
          case GridPanel.TaskState.Disabled:
          case GridPanel.TaskState.Hidden:
            if (tabItem.Visible)
              tabItem.Visible = false;
            break;
        }
      }
      // Resets the strip's scroll offset once the visibility pass is done; only after that is the
      // guard cleared.
      tabStrip.ScrollOffset = 0;
      settingTabs = false;

      // Tab texts escape an ampersand as "&&", so "Backup && Restore" becomes "Backup & Restore"
      // in the title.
      bar.GetItem("panelTitle").Text = tabStrip.SelectedTab.Text.Replace("&&", "&");
      bar.GetItem("descriptionText").Text = Panel.Description;


      if (SetTaskState(bar.Items))
        bar.RecalcLayout();

    	{
    		int stop1 = Environment.TickCount;
    		if (Tracer.PROFILING  &&  Tracer.GUI)
    			Tracer.Format("Navigator.panel_ContextChange start={0} end={1} et={2} ms", start1, stop1, stop1 - start1);
    	}
    }
    
    /// <summary>
    /// Applies the panel's answers to QueryContext for each button or label, recursing into
    /// sub-items. It returns true if any item's visibility changed, so the caller relayouts only
    /// then. Items in the "Title" category are skipped together with their sub-items.
    /// </summary>
    private bool SetTaskState(SubItemsCollection items)
    {
      bool result = false;
      Image arrow = null;

      foreach (BaseItem item in items) {
        if (item.Category == "Title")
          continue;

        if (item is ButtonItem || item is LabelItem) {
          // Get this items new state
          GridPanel.TaskState ts = GridPanel.TaskState.Normal;
          try {
            ts = Panel.QueryContext(item.Name);
          } catch (Exception e) {
            Engine.GetEngine().UnexpectedException(e);
            Tracer.FormatIf(Tracer.NAVIGATOR, "Panel.QueryContext threw '{0}', returning TaskState.Normal", e.Message);
            ts = GridPanel.TaskState.Normal;
          }

          ButtonItem btn = item as ButtonItem;
          // The arrow icon is fetched at most once per call and given to every button that has no
          // image.
          if (btn != null  &&  btn.Image == null) {
            if (arrow == null)
              arrow = Resources.ShellImages.GetIcon(Resources.ShellImages.ForSpecial("arrow"), false);
            btn.Image = arrow;
            btn.ButtonStyle = eButtonStyle.ImageAndText;
          }

          // Selected shows, enables and checks the item. Normal shows, enables and unchecks it.
          // Disabled shows, disables and unchecks it. Hidden only hides it and leaves its enabled
          // and checked flags untouched.
          switch (ts) {
          case GridPanel.TaskState.Selected:
            if (!item.Visible) {
              result = true;
              item.Visible = true;
           }
            if (!item.Enabled)
              item.Enabled = true;
            if (btn != null  &&  !btn.Checked)
              btn.Checked = true;
            break;
          case GridPanel.TaskState.Normal:
            if (!item.Visible) {
              result = true;
              item.Visible = true;
            }
            if (!item.Enabled)
              item.Enabled = true;
            if (btn != null && btn.Checked)
              btn.Checked = false;
            break;
          case GridPanel.TaskState.Disabled:
            if (!item.Visible) {
              result = true;
              item.Visible = true;
            }
            if (item.Enabled)
              item.Enabled = false;
            if (btn != null && btn.Checked)
              btn.Checked = false;
            break;
          case GridPanel.TaskState.Hidden:
            if (item.Visible) {
              result = true;
              item.Visible = false;
            }
            break;
          }
        }

        // Once a sub-item reports a visibility change, the result stays true.
        if (item.SubItems.Count > 0)
          result = SetTaskState(item.SubItems)  ?  true  :  result;
      }

      return result;
    }

    /// <summary>
    /// Turns a tab click into navigation to the matching root node. Changes made during
    /// panel_ContextChange, and tabs with unknown ItemData, return without navigating.
    /// </summary>
    private void tabStrip_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
    {
      if (e.NewTab == null  ||  settingTabs)
        return;

      switch (e.NewTab.ItemData as string) {

      case "welcomeService":
        MoveToNode(root.ServiceNode, true);
        break;

      case "welcomeDiscovery":
        MoveToNode(root.DiscoveryNode, true);
        break;

      case "welcomeActivity":
        MoveToNode(root.ActivityNode, true);
        break;

      case "welcomeAddressBook":
        MoveToNode(root.AddressBookNode, true);
        break;

      case "welcomeBackups":
        MoveToNode(root.BackupsNode, true);
        break;

      case "welcomeRenbelix":
        MoveToNode(root.RenbelixNode, true);
        break;

      case "welcomeRemoteAccess":
        MoveToNode(root.RemoteAccessNode, true);
        break;

      case "welcomeSharing":
        MoveToNode(root.SharingNode, true);
        break;

      default:
        return;
      }

      // The title is set here as well, because the navigation may have been deferred to the UI
      // thread.
      LabelItem panelTitle = manager.GetItem("panelTitle", true) as LabelItem;
      if (panelTitle != null)
        panelTitle.Text = e.NewTab.Text.Replace("&&", "&");
    }

    private void SetPanelFocus()
    {
      // Posts WM_SETFOCUS to the panel's window handle; nothing in this method checks the
      // message's effect.
      User32.PostMessage(Panel.Handle, WM.WM_SETFOCUS, 0, 0);
    }

    /// <summary>
    /// Matches on the runtime type's simple name, so a renamed node class falls through to the
    /// exception. Three node types deliberately map to no panel.
    /// </summary>
    private GridPanel PanelForNode(ENode node)
    {
      switch (node.GetType().Name) {
      case "ServiceNode":       return new ServicePanel();
      case "DiscoveryNode":     return new DiscoveryPanel();
      case "RenbelixNode":         return new RenbelixPanel();
      case "BackupsNode":       return new BackupsPanel();
      case "RemoteAccessNode":  return new RemoteAccessPanel();
      case "FolderNode":        return new FolderPanel();
      case "FileNode":          return new FilePanel();
      case "VersionNode":       return null;
      case "SharingNode":       return new SharingPanel();
      case "ShareNode":         return null;
      case "ActivityNode":      return new ActivityPanel();
      case "AlertNode":         return new AlertPanel();
      case "ProblemFilesNode":  return new ProblemFilesPanel();
      case "AddressBookNode":   return new AddressBookPanel();
      case "ContactNode":       return null;
      }

      throw new ApplicationException("Unknown node type!");
    }

    private void LoadPanel(GridPanel panel)
    {
      // Passing null is allowed: it clears every panel and leaves currentPanel null.
      Tracer.FormatIf(Tracer.NAVIGATOR && panel == null, "LoadPanel call will null argument");
			
    	UnloadPanel();

      if (panel != null) {
        if (Tracer.NAVIGATOR)
          Tracer.Format("Loading panel {0}, type {1} [thread {2}]", panel.Name, panel.GetType().ToString(), AppDomain.GetCurrentThreadId());
        // The subscriptions made here are removed by UnloadPanel before disposal.
        panel.Navigate += navigateHandler;
        panel.ContextChange += new EventHandler(panel_ContextChange);
        panel.Dock = DockStyle.Fill;
        Application.DoEvents();
        Controls.Add(panel);
        // BringToFront places the panel first in z-order, so it is docked last and its Fill takes
        // only the space left by the dock sites.
        panel.BringToFront();
        if (Tracer.NAVIGATOR)
          Tracer.Format("Panel {0} loaded, type {1} [thread {2}]", panel.Name, panel.GetType().ToString(), AppDomain.GetCurrentThreadId());
      }

      currentPanel = panel;
    }

    /// <summary>
    /// Removes and disposes every GridPanel child, not just currentPanel. The controls are copied
    /// to a list first, because the collection changes inside the loop.
    /// </summary>
    private void UnloadPanel()
    {
      if (currentPanel != null) {
        Tracer.FormatIf(Tracer.NAVIGATOR, "Unloading panel {0} [thread {1}]", currentPanel.Name, AppDomain.GetCurrentThreadId());
      }
      currentPanel = null;

      ArrayList panelList = new ArrayList(Controls);
      foreach (Control panel in panelList) {
        if (panel is GridPanel) {
          GridPanel currentPanelList = (GridPanel)panel;
          Tracer.TraceIf(Tracer.NAVIGATOR, "Unloading GridPanel: ", currentPanelList.GetType().ToString());
          currentPanelList.Navigate -= navigateHandler;
          currentPanelList.ContextChange -= new EventHandler(panel_ContextChange);
          Controls.Remove(currentPanelList);
          currentPanelList.Dispose();
        }
      }
    }

    /// <summary>
    /// Jumps to a history entry. Example: Back holds [C, B, A], newest first, and D is shown.
    /// Choosing B inserts D into Forward, moves C across, giving Forward [C, D], removes B, and
    /// shows B, leaving Back as [A].
    /// </summary>
    private void NavigateHistory(BaseItem item)
    {
      Tracer.TraceIf(Tracer.NAVIGATOR, "Navigating history: ", item.Text);

      // Determine the node for the selected historic item
      ENode node = root.forPath(item.Text);
      // The path no longer resolves, so all history is discarded and the view resets.
      if (node == null) {
        SetRoot();
        return;
      }

      // Move current to new history
      BaseItem back = manager.GetItem("navigateBack");
      BaseItem forward = manager.GetItem("navigateForward");
      BaseItem selectedHistory = item.Parent;
      // Entries taken from Back move to Forward, and entries taken from Forward move to Back.
      BaseItem opposite = (selectedHistory == back)  ?  forward  :  back;

      ButtonItem current = new ButtonItem("navigateToPath", Panel.Node.Path);
      current.Category = "Navigate";
      current.Tag = Panel.SelectedSnapshot;
      opposite.SubItems.Insert(0, current);

      while (selectedHistory.SubItems[0] != item) {
        BaseItem tmp = selectedHistory.SubItems[0];
        selectedHistory.SubItems.RemoveAt(0);
        opposite.SubItems.Insert(0, tmp);
      }
      selectedHistory.SubItems.RemoveAt(0);
      manager.GetItemBar(back).RecalcLayout();

      // Move the panel to the new history node
      MoveToNode(node, false);
      // Restores the selection snapshot that was saved when this entry was recorded.
      Panel.SelectedSnapshot = item.Tag as WeakReference[];
    }

    /// <summary>
    /// Service appears only when neither the Renbelix nor the Discovery node exists. Discovery
    /// appears only without the Renbelix node. Activity and Address Book appear in either of the
    /// two connected states. The rest require Connected. Unknown keys are never shown.
    /// </summary>
    private bool CheckTab(string tab)
    {
      switch (tab) {
        case "welcomeService":
          return State == AppState.Service;
          
        case "welcomeDiscovery":
          return State == AppState.Discovery;

        case "welcomeActivity":
        case "welcomeAddressBook":
          return (State == AppState.Connected)  ||  State == AppState.Discovery;

        case "welcomeBackups":
        case "welcomeRenbelix":
        case "welcomeRemoteAccess":
        case "welcomeSharing":
          return State == AppState.Connected;
      }
      return false;
    }

    /// <summary>
    /// Keeps the first combo entry, rebuilds one entry per groupable column, and selects the
    /// panel's current GroupBy column, or the first entry if none matches.
    /// </summary>
    private void UpdateFilters()
    {
      ComboBoxItem combo = manager.GetItem("viewGroup", true) as ComboBoxItem;
      while (combo.Items.Count > 1)
        combo.Items.RemoveAt(1);

      ComboItem ci = combo.Items[0] as ComboItem;
      foreach (string column in Panel.GroupByColumns) {
        ComboItem newItem = new ComboItem();
        newItem.Tag = column;
        // Each label is built from a localized template around the localized column title.
        newItem.Text = Resources.Format("Navigator.GroupByTemplate", Resources.GetString("ColumnTitle." + column));
        combo.Items.Add(newItem);
        if (column == Panel.GroupBy)
          ci = newItem;
      }
      combo.SelectedItem = ci;
    }

    /// <summary>
    /// Rebuilds the path tree. It sets the top-level entries for the current state, builds a chain
    /// of navigable ancestors from the current node, nests that chain under the matching top-level
    /// entry, and selects the current node or its nearest navigable ancestor.
    /// </summary>
    private void UpdatePathTree()
    {
      dropTree.RootNodes.Clear();

      if (root.RenbelixNode == null) {
        if (root.DiscoveryNode == null) {
          dropTree.RootNodes.Add(TNodeFor(root.ServiceNode));
        } else {
          if (root.DiscoveryNode != null)
            dropTree.RootNodes.Add(TNodeFor(root.DiscoveryNode));
          if (root.AddressBookNode != null)
            dropTree.RootNodes.Add(TNodeFor(root.AddressBookNode));
          if (root.ActivityNode != null)
            dropTree.RootNodes.Add(TNodeFor(root.ActivityNode));
        }
      } else {
        dropTree.RootNodes.Add(TNodeFor(root.RenbelixNode));
        dropTree.RootNodes.Add(TNodeFor(root.BackupsNode));
        dropTree.RootNodes.Add(TNodeFor(root.SharingNode));
        dropTree.RootNodes.Add(TNodeFor(root.RemoteAccessNode));
        dropTree.RootNodes.Add(TNodeFor(root.AddressBookNode));
        dropTree.RootNodes.Add(TNodeFor(root.ActivityNode));
      }

      ENode node = currentPanel.Node;
      TreeNode firstNode = null;
      TreeNode lastNode = null;
      TreeNode childNode = null;
      // The walk stops at the ancestor whose parent is the RootNode. For a file under Folder under
      // Backups, it yields Folder containing the file, and leaves node on Backups for the match
      // below.
      for (; !(node.Parent is RootNode); node = node.Parent) {
        if (node.Navigable) {
          lastNode = TNodeFor(node);
          if (firstNode == null)
            firstNode = lastNode;
          if (childNode != null)
            lastNode.Nodes.Add(childNode);
          childNode = lastNode;
        }
      }

      // When the current node is itself top-level, nothing was chained, and the matching top-level
      // entry becomes the selection.
      foreach (TreeNode rootNode in dropTree.RootNodes) {
        if (rootNode.Text == node.Name) {
          if (lastNode != null)
            rootNode.Nodes.Add(lastNode);
          if (firstNode == null) {
            firstNode = rootNode;
          }
          break;
        }
      }
      dropTree.SelectedNode = firstNode;
    }

    /// <summary>
    /// The icon is set only when IconIndex is not -1. The Tag keeps the ENode for
    /// dropTree_SelectionMade.
    /// </summary>
    private TreeNode TNodeFor(ENode node)
    {
      TreeNode tnode = new TreeNode(node.DisplayName);
      if (node.IconIndex != -1)
        tnode.ImageIndex = tnode.SelectedImageIndex = node.IconIndex;
      tnode.Tag = node;
      return tnode;
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Every toolbar item used above is looked up by name through this manager, so those names must
    /// match its loaded bar definition.
    /// </summary>
    private DotNetBarManager manager;
    /// <summary>
    /// The drop-down path tree that UpdatePathTree fills and whose SelectionMade event drives
    /// navigation.
    /// </summary>
    private Renbelix.Controls.DropTree dropTree;
    private ButtonItem buttonItem1;
    private ButtonItem buttonItem2;
    private SideBarPanelItem sideBarPanelItem1;
    private ButtonItem buttonItem4;
    private ButtonItem buttonItem5;
    /// <summary>
    /// Also serves as the screen coordinate origin for popup menus opened in manager_ItemClick.
    /// </summary>
    private DevComponents.DotNetBar.DockSite barLeftDockSite;
    private DevComponents.DotNetBar.DockSite barTopDockSite;
    private DevComponents.DotNetBar.DockSite taskBar;
    /// <summary>
    /// The left tab strip whose visibility and selection panel_ContextChange sets, guarded by
    /// settingTabs.
    /// </summary>
    private DevComponents.DotNetBar.TabStrip tabStrip;
    private DevComponents.DotNetBar.TabItem welcomeRenbelix;
    private DevComponents.DotNetBar.TabItem welcomeBackups;
    private DevComponents.DotNetBar.TabItem welcomeRemoteAccess;
    private DevComponents.DotNetBar.TabItem welcomeSharing;
    private DevComponents.DotNetBar.TabItem welcomeAddressBook;
    private DevComponents.DotNetBar.TabItem welcomeActivity;
    private DevComponents.DotNetBar.TabItem welcomeDiscovery;
    private DevComponents.DotNetBar.TabItem welcomeService;
    private DevComponents.DotNetBar.DockSite barBottomDockSite;
    
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Navigator));
      this.manager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
      this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
      this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
      this.taskBar = new DevComponents.DotNetBar.DockSite();
      this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
      this.dropTree = new Renbelix.Controls.DropTree();
      this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
      this.sideBarPanelItem1 = new DevComponents.DotNetBar.SideBarPanelItem();
      this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
      this.tabStrip = new DevComponents.DotNetBar.TabStrip();
      this.welcomeSharing = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeService = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeDiscovery = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeRenbelix = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeBackups = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeRemoteAccess = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeAddressBook = new DevComponents.DotNetBar.TabItem(this.components);
      this.welcomeActivity = new DevComponents.DotNetBar.TabItem(this.components);
      this.SuspendLayout();
      // 
      // manager
      // 
      this.manager.AllowUserBarCustomize = false;
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
      this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
      this.manager.BottomDockSite = this.barBottomDockSite;
      this.manager.DefinitionName = "Navigator.manager.xml";
      this.manager.LeftDockSite = this.barLeftDockSite;
      this.manager.ParentForm = null;
      this.manager.RightDockSite = this.taskBar;
      this.manager.ShowCustomizeContextMenu = false;
      this.manager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.manager.ThemeAware = true;
      this.manager.TopDockSite = this.barTopDockSite;
      this.manager.ItemClick += new System.EventHandler(this.manager_ItemClick);
      // 
      // barBottomDockSite
      // 
      this.barBottomDockSite.AccessibleDescription = resources.GetString("barBottomDockSite.AccessibleDescription");
      this.barBottomDockSite.AccessibleName = resources.GetString("barBottomDockSite.AccessibleName");
      this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.barBottomDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barBottomDockSite.Anchor")));
      this.barBottomDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barBottomDockSite.BackgroundImage")));
      this.barBottomDockSite.BackgroundImageAlpha = ((byte)(255));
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
      this.barLeftDockSite.BackColorGradientAngle = 0;
      this.barLeftDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barLeftDockSite.BackgroundImage")));
      this.barLeftDockSite.BackgroundImageAlpha = ((byte)(255));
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
      // taskBar
      // 
      this.taskBar.AccessibleDescription = resources.GetString("taskBar.AccessibleDescription");
      this.taskBar.AccessibleName = resources.GetString("taskBar.AccessibleName");
      this.taskBar.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.taskBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("taskBar.Anchor")));
      this.taskBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("taskBar.BackgroundImage")));
      this.taskBar.BackgroundImageAlpha = ((byte)(255));
      this.taskBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("taskBar.Dock")));
      this.taskBar.Enabled = ((bool)(resources.GetObject("taskBar.Enabled")));
      this.taskBar.Font = ((System.Drawing.Font)(resources.GetObject("taskBar.Font")));
      this.taskBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("taskBar.ImeMode")));
      this.taskBar.Location = ((System.Drawing.Point)(resources.GetObject("taskBar.Location")));
      this.taskBar.Name = "taskBar";
      this.taskBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("taskBar.RightToLeft")));
      this.taskBar.Size = ((System.Drawing.Size)(resources.GetObject("taskBar.Size")));
      this.taskBar.TabIndex = ((int)(resources.GetObject("taskBar.TabIndex")));
      this.taskBar.TabStop = false;
      this.taskBar.Text = resources.GetString("taskBar.Text");
      this.taskBar.Visible = ((bool)(resources.GetObject("taskBar.Visible")));
      // 
      // barTopDockSite
      // 
      this.barTopDockSite.AccessibleDescription = resources.GetString("barTopDockSite.AccessibleDescription");
      this.barTopDockSite.AccessibleName = resources.GetString("barTopDockSite.AccessibleName");
      this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.barTopDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barTopDockSite.Anchor")));
      this.barTopDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barTopDockSite.BackgroundImage")));
      this.barTopDockSite.BackgroundImageAlpha = ((byte)(255));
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
      // dropTree
      // 
      this.dropTree.AccessibleDescription = resources.GetString("dropTree.AccessibleDescription");
      this.dropTree.AccessibleName = resources.GetString("dropTree.AccessibleName");
      this.dropTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dropTree.Anchor")));
      this.dropTree.AutoScroll = ((bool)(resources.GetObject("dropTree.AutoScroll")));
      this.dropTree.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("dropTree.AutoScrollMargin")));
      this.dropTree.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("dropTree.AutoScrollMinSize")));
      this.dropTree.BackColor = System.Drawing.SystemColors.Control;
      this.dropTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dropTree.BackgroundImage")));
      this.dropTree.Border = 4;
      this.dropTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dropTree.Dock")));
      this.dropTree.Enabled = ((bool)(resources.GetObject("dropTree.Enabled")));
      this.dropTree.Font = ((System.Drawing.Font)(resources.GetObject("dropTree.Font")));
      this.dropTree.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.dropTree.ImageList = null;
      this.dropTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dropTree.ImeMode")));
      this.dropTree.LabelText = "";
      this.dropTree.Location = ((System.Drawing.Point)(resources.GetObject("dropTree.Location")));
      this.dropTree.Name = "dropTree";
      this.dropTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dropTree.RightToLeft")));
      this.dropTree.SelectedNode = null;
      this.dropTree.ShowIcon = true;
      this.dropTree.Size = ((System.Drawing.Size)(resources.GetObject("dropTree.Size")));
      this.dropTree.TabIndex = ((int)(resources.GetObject("dropTree.TabIndex")));
      this.dropTree.Visible = ((bool)(resources.GetObject("dropTree.Visible")));
      this.dropTree.SelectionMade += new System.EventHandler(this.dropTree_SelectionMade);
      // 
      // buttonItem1
      // 
      this.buttonItem1.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
      this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
      this.buttonItem1.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
      this.buttonItem1.Name = "buttonItem1";
      this.buttonItem1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.buttonItem1.Tag = resources.GetString("buttonItem1.Tag");
      this.buttonItem1.Text = resources.GetString("buttonItem1.Text");
      this.buttonItem1.Tooltip = resources.GetString("buttonItem1.Tooltip");
      // 
      // buttonItem2
      // 
      this.buttonItem2.Name = "buttonItem2";
      this.buttonItem2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.buttonItem2.Tag = resources.GetString("buttonItem2.Tag");
      this.buttonItem2.Text = resources.GetString("buttonItem2.Text");
      this.buttonItem2.Tooltip = resources.GetString("buttonItem2.Tooltip");
      // 
      // sideBarPanelItem1
      // 
      this.sideBarPanelItem1.BackgroundStyle.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(91)))), ((int)(((byte)(91)))));
      this.sideBarPanelItem1.BackgroundStyle.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
      this.sideBarPanelItem1.BackgroundStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
      this.sideBarPanelItem1.BackgroundStyle.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(72)))), ((int)(((byte)(112)))));
      this.sideBarPanelItem1.BackgroundStyle.ForeColor.Color = System.Drawing.Color.White;
      this.sideBarPanelItem1.HeaderHotStyle.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(85)))), ((int)(((byte)(128)))));
      this.sideBarPanelItem1.HeaderHotStyle.ForeColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(223)))), ((int)(((byte)(127)))));
      this.sideBarPanelItem1.HeaderHotStyle.GradientAngle = 90;
      this.sideBarPanelItem1.HeaderSideStyle.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(187)))), ((int)(((byte)(224)))));
      this.sideBarPanelItem1.HeaderSideStyle.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(131)))), ((int)(((byte)(177)))));
      this.sideBarPanelItem1.HeaderSideStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
      this.sideBarPanelItem1.HeaderSideStyle.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(72)))), ((int)(((byte)(112)))));
      this.sideBarPanelItem1.HeaderSideStyle.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Top) | DevComponents.DotNetBar.eBorderSide.Bottom)));
      this.sideBarPanelItem1.HeaderSideStyle.GradientAngle = 90;
      this.sideBarPanelItem1.HeaderStyle.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(108)))), ((int)(((byte)(152)))));
      this.sideBarPanelItem1.HeaderStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
      this.sideBarPanelItem1.HeaderStyle.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(72)))), ((int)(((byte)(112)))));
      this.sideBarPanelItem1.HeaderStyle.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Top) | DevComponents.DotNetBar.eBorderSide.Bottom)));
      this.sideBarPanelItem1.HeaderStyle.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
      this.sideBarPanelItem1.HeaderStyle.ForeColor.Color = System.Drawing.Color.White;
      this.sideBarPanelItem1.HeaderStyle.GradientAngle = 90;
      this.sideBarPanelItem1.Name = "sideBarPanelItem1";
      this.sideBarPanelItem1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.sideBarPanelItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1,
            this.buttonItem2});
      this.sideBarPanelItem1.Tag = resources.GetString("sideBarPanelItem1.Tag");
      this.sideBarPanelItem1.Text = resources.GetString("sideBarPanelItem1.Text");
      this.sideBarPanelItem1.Tooltip = resources.GetString("sideBarPanelItem1.Tooltip");
      // 
      // buttonItem4
      // 
      this.buttonItem4.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem4.Image")));
      this.buttonItem4.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
      this.buttonItem4.Name = "buttonItem4";
      this.buttonItem4.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.buttonItem4.Tag = resources.GetString("buttonItem4.Tag");
      this.buttonItem4.Text = resources.GetString("buttonItem4.Text");
      this.buttonItem4.Tooltip = resources.GetString("buttonItem4.Tooltip");
      // 
      // buttonItem5
      // 
      this.buttonItem5.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem5.Image")));
      this.buttonItem5.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
      this.buttonItem5.Name = "buttonItem5";
      this.buttonItem5.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
      this.buttonItem5.Tag = resources.GetString("buttonItem5.Tag");
      this.buttonItem5.Text = resources.GetString("buttonItem5.Text");
      this.buttonItem5.Tooltip = resources.GetString("buttonItem5.Tooltip");
      // 
      // tabStrip
      // 
      this.tabStrip.AccessibleDescription = resources.GetString("tabStrip.AccessibleDescription");
      this.tabStrip.AccessibleName = resources.GetString("tabStrip.AccessibleName");
      this.tabStrip.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabStrip.Anchor")));
      this.tabStrip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabStrip.BackgroundImage")));
      this.tabStrip.CanReorderTabs = false;
      this.tabStrip.CloseButtonVisible = false;
      this.tabStrip.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabStrip.Dock")));
      this.tabStrip.Enabled = ((bool)(resources.GetObject("tabStrip.Enabled")));
      this.tabStrip.Font = ((System.Drawing.Font)(resources.GetObject("tabStrip.Font")));
      this.tabStrip.ForeColor = System.Drawing.SystemColors.ControlText;
      this.tabStrip.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabStrip.ImeMode")));
      this.tabStrip.Location = ((System.Drawing.Point)(resources.GetObject("tabStrip.Location")));
      this.tabStrip.Name = "tabStrip";
      this.tabStrip.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabStrip.RightToLeft")));
      this.tabStrip.SelectedTab = this.welcomeSharing;
      this.tabStrip.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.tabStrip.Size = ((System.Drawing.Size)(resources.GetObject("tabStrip.Size")));
      this.tabStrip.Style = DevComponents.DotNetBar.eTabStripStyle.Office2003;
      this.tabStrip.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
      this.tabStrip.TabIndex = ((int)(resources.GetObject("tabStrip.TabIndex")));
      this.tabStrip.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
      this.tabStrip.Tabs.Add(this.welcomeService);
      this.tabStrip.Tabs.Add(this.welcomeDiscovery);
      this.tabStrip.Tabs.Add(this.welcomeRenbelix);
      this.tabStrip.Tabs.Add(this.welcomeBackups);
      this.tabStrip.Tabs.Add(this.welcomeRemoteAccess);
      this.tabStrip.Tabs.Add(this.welcomeSharing);
      this.tabStrip.Tabs.Add(this.welcomeAddressBook);
      this.tabStrip.Tabs.Add(this.welcomeActivity);
      this.tabStrip.Text = resources.GetString("tabStrip.Text");
      this.tabStrip.Visible = ((bool)(resources.GetObject("tabStrip.Visible")));
      this.tabStrip.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.tabStrip_SelectedTabChanged);
      // 
      // welcomeSharing
      // 
      this.welcomeSharing.Image = ((System.Drawing.Image)(resources.GetObject("welcomeSharing.Image")));
      this.welcomeSharing.Name = "welcomeSharing";
      this.welcomeSharing.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeSharing.Text = "Sharing";
      // 
      // welcomeService
      // 
      this.welcomeService.Image = ((System.Drawing.Image)(resources.GetObject("welcomeService.Image")));
      this.welcomeService.Name = "welcomeService";
      this.welcomeService.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeService.Text = "Renbelix Service";
      // 
      // welcomeDiscovery
      // 
      this.welcomeDiscovery.Image = ((System.Drawing.Image)(resources.GetObject("welcomeDiscovery.Image")));
      this.welcomeDiscovery.Name = "welcomeDiscovery";
      this.welcomeDiscovery.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeDiscovery.Text = "Discovery";
      // 
      // welcomeRenbelix
      // 
      this.welcomeRenbelix.Image = ((System.Drawing.Image)(resources.GetObject("welcomeRenbelix.Image")));
      this.welcomeRenbelix.Name = "welcomeRenbelix";
      this.welcomeRenbelix.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeRenbelix.Text = "Status";
      // 
      // welcomeBackups
      // 
      this.welcomeBackups.Image = ((System.Drawing.Image)(resources.GetObject("welcomeBackups.Image")));
      this.welcomeBackups.Name = "welcomeBackups";
      this.welcomeBackups.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeBackups.Text = "Backup && Restore";
      // 
      // welcomeRemoteAccess
      // 
      this.welcomeRemoteAccess.Image = ((System.Drawing.Image)(resources.GetObject("welcomeRemoteAccess.Image")));
      this.welcomeRemoteAccess.Name = "welcomeRemoteAccess";
      this.welcomeRemoteAccess.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeRemoteAccess.Text = "Web Access";
      // 
      // welcomeAddressBook
      // 
      this.welcomeAddressBook.Image = ((System.Drawing.Image)(resources.GetObject("welcomeAddressBook.Image")));
      this.welcomeAddressBook.Name = "welcomeAddressBook";
      this.welcomeAddressBook.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeAddressBook.Text = "Address Book";
      // 
      // welcomeActivity
      // 
      this.welcomeActivity.Image = ((System.Drawing.Image)(resources.GetObject("welcomeActivity.Image")));
      this.welcomeActivity.Name = "welcomeActivity";
      this.welcomeActivity.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Default;
      this.welcomeActivity.Text = "Activity Log";
      // 
      // Navigator
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackColor = System.Drawing.SystemColors.InactiveCaption;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.dropTree);
      this.Controls.Add(this.barLeftDockSite);
      this.Controls.Add(this.tabStrip);
      this.Controls.Add(this.taskBar);
      this.Controls.Add(this.barBottomDockSite);
      this.Controls.Add(this.barTopDockSite);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "Navigator";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.ResumeLayout(false);

    }
    #endregion
	}
}
