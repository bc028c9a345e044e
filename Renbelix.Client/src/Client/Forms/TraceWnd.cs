/*
 * Shows trace messages in a tree window and lets the user switch trace flags on and off. Messages
 * from the local tracer, or from a remote one after Attach, pass through trace into a locked
 * string cache from any thread. A one-shot timer drains that cache onto the UI thread through
 * update, which turns each message into a coloured node and trims the tree to MaxNodes. Each trace
 * flag is a public static field of Tracer, found by reflection. Each becomes a View menu item, and
 * its checked state is mirrored to the field, the local and remote tracers, and the config.
 */
using System;
using System.Data;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.IO;
using System.Threading;

using Renbelix.Core;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Eventing;

namespace Renbelix.Client.Forms
{
	public class TraceWnd : BaseForm
	{
		private Config					config;
		/// <summary>
		/// One item per public static Tracer field, kept in field order so SetAllSel can pair them
		/// by index.
		/// </summary>
		private MenuItem[]				traceFlagItems = null;
		private bool					showOnError    = false;
		/// <summary>
		/// Messages waiting for the next update; every access locks it because trace runs on event
		/// threads.
		/// </summary>
		private StringCollection		cache          = new StringCollection();
		private Tracer					remoteTracer;
		private EventClient				eventClient;
		private System.Threading.Timer	timer;
		private bool					autoScroll     = true;
		/// <summary>
		/// Count of cached messages dropped while the window had no handle, reported once by
		/// update.
		/// </summary>
		int								lostEntries    = 0;

		private System.ComponentModel.IContainer		components = null;
		private System.Windows.Forms.TreeView			messageTree;
		private System.Windows.Forms.MenuItem			fileItem;
		private System.Windows.Forms.MainMenu			traceWndMenu;
		private System.Windows.Forms.MenuItem			fileSaveItem;
		private System.Windows.Forms.MenuItem			clearItem;
		private System.Windows.Forms.MenuItem			editItem;
		private System.Windows.Forms.MenuItem			editCopyItem;
		private System.Windows.Forms.MenuItem			editCopyAllItem;
		private System.Windows.Forms.MenuItem			viewAutoScroll;
		private System.Windows.Forms.MenuItem			viewItem;
		private System.Windows.Forms.MenuItem			SelectAll;
		private System.Windows.Forms.MenuItem			viewSelectAll;
		private System.Windows.Forms.MenuItem			viewSelectNone;
		private System.Windows.Forms.SaveFileDialog	saveTraceFileDialog;

		public TraceWnd() : base()
		{
			this.config = Engine.GetEngine().Config;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Hide();

			// Subscribed before the timer starts, so messages are cached from construction even
			// while the window is hidden.
			Tracer.GetTracer().TraceEvent += new RemoteEventHandler(this.OnTraceEvent);

			Type                  type;
			type				   = System.Type.GetType("Renbelix.Core.Tracer, Renbelix.Core");
			FieldInfo[]				   fieldAry = type.GetFields(BindingFlags.Static | BindingFlags.Public);
			traceFlagItems         = new MenuItem[ fieldAry.Length];

			for ( int i = 0 ; i < fieldAry.Length ; i++ ) {
				this.traceFlagItems[i]        = new MenuItem(fieldAry[i].Name);
				this.traceFlagItems[i].Click += new System.EventHandler(this.OnTraceCheck);
				this.traceFlagItems[i].Index  = i;

				bool	defaultValue = false;
				try {
					// A field that is not a bool makes the cast throw, so its default stays false.
					defaultValue = (bool) fieldAry[i].GetValue(null);
				} catch ( Exception ) {
				}
				// A saved "Tracer.<field>" value overrides the field's current value, and the
				// result is written back into the field.
				this.traceFlagItems[i].Checked = config.Get("Tracer."+fieldAry[i].Name, defaultValue);
				fieldAry[i].SetValue(null, this.traceFlagItems[i].Checked);
			}

			this.viewItem.MenuItems.AddRange(this.traceFlagItems);

			// The due time defaults to 2000 ms and the period of -1 makes the timer fire once;
			// timer_Tick re-arms it.
			timer = new System.Threading.Timer(new TimerCallback(this.timer_Tick), null, Engine.GetEngine().Config.Get("TraceWnd.UpdateIntervalMS", 2000), -1);
		}

		public override Object InitializeLifetimeService()
		{
			// Never expire us. Return null to indicate an infinite lease. 
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				// Disarm the timer before disposing so no further tick calls Invoke on a disposed
				// form.
				this.timer.Change(-1, -1);
				this.timer.Dispose();
				this.timer = null;

				Tracer.GetTracer().TraceEvent -= new RemoteEventHandler(this.OnTraceEvent);
				this.Detach();

				// Persist the flag states while traceFlagItems still exists.
				this.SaveFlagsToConfig();

				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public bool ShowOnError {
			get { return this.showOnError; }
			set { this.showOnError = value; }
		}

		public Tracer Remote {
			get { return this.remoteTracer; }
		}

		public int MaxNodes {
			set {
				Engine.GetEngine().Config.Set("TraceWnd.MaxNodes", value);
			}
			get {
				return Engine.GetEngine().Config.Get("TraceWnd.MaxNodes", 200);
			}
		}
		#region Remote (Child) Attachment

		public void Attach(EventServer server) {
			// Detach first so only one remote event client is ever registered.
			this.Detach();

			this.remoteTracer = server.GetTracer();
			this.eventClient  = new EventClient(server);

			this.eventClient.Register(this.remoteTracer, "TraceEvent", new RemoteEventHandler(this.OnTraceEvent));

			// Push the local checkbox states so the remote tracer starts with the same flags.
			foreach ( MenuItem item in this.traceFlagItems) {
				this.remoteTracer.SetTraceFlag(item.Text, item.Checked);
			}
		}

		public void Detach() {
			if ( this.eventClient != null ) {
				try {
					// Failures while unregistering or disposing are swallowed; the finally block
					// still drops the client.
					this.eventClient.UnregisterAll(this);
					this.eventClient.Dispose();
				} catch ( Exception) {
				} finally {
					this.eventClient = null;
				}
			}
			this.remoteTracer   = null;
		}
		#endregion	
		#region Trace Item Checkboxes

		private void OnTraceCheck(object sender, System.EventArgs e) {
			try {
				MenuItem    item     = (MenuItem) sender;

				item.Checked = !item.Checked;
				this.ForwardCheckState(item.Text, item.Checked);

				// A caller passing null event args changes the flag without writing the config.
				if (e != null)
					this.SaveFlagsToConfig();
			}
			catch (Exception ex) {
				Engine.UnexpectedException(ex);
			}
		}

		private void ForwardCheckState(string itemText, bool itemChecked) {
			Tracer.GetTracer().SetTraceFlag(itemText, itemChecked);

			if ( this.remoteTracer != null)
				this.remoteTracer.SetTraceFlag(itemText, itemChecked);
		}
		#endregion
		#region Clear Click
		private void clearItem_Click(object sender, System.EventArgs e) {
			try {
				if ( this.messageTree != null && messageTree.Nodes != null) {
					messageTree.BeginUpdate();
					messageTree.Nodes.Clear();
					messageTree.EndUpdate();
				}
			} catch (Exception ex) {
				Engine.UnexpectedException(ex);
			}
		}
		#endregion
		#region Save CLick
		private void fileSaveItem_Click(object sender, System.EventArgs e) {
			// Starts in the last folder saved to, or in My Documents.
			this.saveTraceFileDialog.InitialDirectory = config.Get("Tracer.FilePath", Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
			if (this.saveTraceFileDialog.ShowDialog()==DialogResult.OK) {
				StreamWriter    writer    = new StreamWriter(this.saveTraceFileDialog.FileName);
				foreach ( TreeNode node in messageTree.Nodes ) {
					writer.WriteLine(node.Text);
					foreach (TreeNode node2 in node.Nodes) {
						// Writes only top-level entries and their direct children, indented by
						// three spaces.
						writer.WriteLine("   " + node2.Text);
					}
				}
				writer.Flush();
				writer.Close();
				Tracer.Trace("Trace window saved to ", this.saveTraceFileDialog.FileName);

				// Remembers the directory for the next save.
				this.config.Set("Tracer.FilePath", System.IO.Path.GetDirectoryName(this.saveTraceFileDialog.FileName));
			}
		}

		#endregion
		#region Copy Item CLick
		/// <summary>
		/// Copy all traces and tree nodes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void editCopyAllItem_Click(object sender, System.EventArgs e) {
			StringBuilder sb = new StringBuilder();
			foreach ( TreeNode node in messageTree.Nodes ) {
				NodeToText(node, sb);
			}

			Clipboard.SetDataObject(sb.ToString());

			TreeNode tempNode = new TreeNode("ALL traces copied to clipboard");
            tempNode.ForeColor = Color.Green;        
			this.messageTree.Nodes.Add(tempNode);
		}

		private void editCopyItem_Click(object sender, System.EventArgs e) {
			TreeNode	node = this.messageTree.SelectedNode;
			if ( node == null ) {
				// With nothing selected, the whole tree is copied instead.
				this.editCopyAllItem_Click(sender, e);
				return;
			}

			StringBuilder	sb = new StringBuilder();
			// Climbs to the top-level node so the whole entry, with all its wrapped lines, is
			// copied.
			for ( ; node.Parent != null ; node = node.Parent ) {
			}
			NodeToText(node, sb);

			Clipboard.SetDataObject(sb.ToString());
			TreeNode tempNode = new TreeNode("Selected trace entry copied to clipboard");
            tempNode.ForeColor = Color.Green;
			messageTree.Nodes.Add(tempNode);
		}

		private void NodeToText(TreeNode node, StringBuilder sb) {
			sb.Append(node.Text).Append("\r\n");
			foreach (TreeNode child in node.Nodes) {
				NodeToText(child, sb);
			}
		}
		#endregion
		#region GUI Update Is Marshalled Onto Control's Thread
		/// <summary>
		/// Safe access to messageTree from any thread.
		/// </summary>
		private void timer_Tick(object context) {
			// Invoke to this GUI thread if this window really exists
			if ( this.IsHandleCreated) {
				// Invoke blocks this timer thread until update has run on the UI thread.
				this.Invoke(new Renbelix.Core.Invoker.V(this.update));
			} else {
                // With no handle there is nowhere to draw, so the cache is capped at 1000 by
                // discarding the oldest entries.
                lock (this.cache)
                {
					while ( this.cache.Count > 1000 ) {
						this.cache.RemoveAt(0);
						this.lostEntries++;
					}
				}
			}
			// Re-armed after each tick, so ticks never overlap; the timer is null once Dispose has
			// run.
			if (this.timer != null)
				this.timer.Change(2000, -1);
		}
        
		private void update() {
			try {
				if ( this.cache.Count == 0)
					return;

				messageTree.BeginUpdate();
				
				TreeNode			lastNodeAdded = null;
				try {
					if ( this.lostEntries != 0) {
						// The "----" prefix makes TextColorForMessage show this warning in orange.
						this.messageTree.Nodes.Add(this.MessageToNode(String.Format("----Warning: {0} entries lost prior to opening window.", this.lostEntries)));
						this.lostEntries    = 0;
					}
					lock (this.cache) {
						while ( this.cache.Count > 0 ) {
							lastNodeAdded = this.MessageToNode(this.cache[0]);
							messageTree.Nodes.Add(lastNodeAdded);
							this.cache.RemoveAt(0);
						}
						this.cache.Clear();
					}
					// Oldest nodes go first; MaxNodes comes from config, default 200.
					while  ( messageTree.Nodes.Count > MaxNodes) {
						this.messageTree.Nodes.RemoveAt(0);
					}
				} catch (Exception ex) {
					Engine.GetEngine().UnexpectedException(ex);
				}
				messageTree.EndUpdate();

				if ( lastNodeAdded != null && this.autoScroll)
					lastNodeAdded.EnsureVisible();
			} catch (Exception ex) {
				// Drops pending messages, then queues the error with a "****" prefix so the next
				// update shows it in red.
				this.cache.Clear();
				this.trace("**** TRACER ERROR: " + ex);
			}
		}
		private TreeNode MessageToNode(String message) {
			TreeNode	newNode    = null;

			// After this, only lone CR and LF separate lines, so each CRLF yields one line, not an
			// extra empty one.
			message = message.Replace("\r\n", "\n");

			// Convert control characters in text
			foreach ( string s in message.Split("\r\n".ToCharArray())) {
				string line = s.TrimEnd();

				int		indent = 0;
				// indent is 4 plus the count of leading spaces, so "  foo" gives 6; TrimEnd leaves
				// no all-space line to scan past.
				if ( line.Length > 0 ) {
					indent = 4;
					for ( ; line[indent-4] == ' ' ; indent++ ) {
					}
				}

				bool		firstChunk = true;
				// Lines over 100 characters are cut into 90-character chunks: 250 characters
				// become 90, 90 and 70. The first line of the message becomes the node text; later
				// lines and later chunks become children, and chunks after the first are indented.
				while ( line.Length > 100) {
					if ( newNode == null )
						newNode = new TreeNode(line.Substring(0,90));
					else if (firstChunk)
						newNode.Nodes.Add(line.Substring(0,90));
					else
						newNode.Nodes.Add(new string(' ', indent) + line.Substring(0,90));
					line = line.Remove(0, 90);
					firstChunk = false;
				}
				if ( newNode == null ) {
					newNode = new TreeNode(line);
				} else if (firstChunk) {
					newNode.Nodes.Add(line);
				} else {
					newNode.Nodes.Add(new string(' ', indent) + line);
				}
			}
			// Colour comes from the prefix of the whole message, not of each line.
			newNode.ForeColor = this.TextColorForMessage(message);
			newNode.Collapse();
			return newNode;
		}
		#endregion
		#region View Auto-Scroll CLckaabale

		private void viewAutoScroll_Click(object sender, System.EventArgs e) {
			this.autoScroll = !this.autoScroll;
			this.viewAutoScroll.Checked = this.autoScroll;
		}
		#endregion
		#region Select all and Select None Click Handlers
		void On_ViewSelectAll(object sender, System.EventArgs e)
		{
			this.SetAllSel(true);
		}
		void On_ViewSelectNone(object sender, System.EventArgs e)
		{
			this.SetAllSel(false);
		}
		#endregion
		#region Tracer Handler
		public void OnTraceEvent(RemoteEventArgs args)
		{
			string message = args.Args[0] as string;
			this.trace(message);
		}

		private void trace(String message) {
			try {
                lock (this.cache)
                {
					// Messages are capped at 10000 characters before caching.
					if (message.Length > 10000)
						this.cache.Add(message.Substring(0,10000));
					else 
						this.cache.Add(message);
				}
			} catch (Exception ex) {
				Engine.SuspiciousException(ex);
			}
		}
		#endregion
		#region Tracer Message Text Colors
		private Color TextColorForMessage(String message) {
			Color   color = SystemColors.WindowText;

			if ( message.StartsWith("****") )
				color = Color.Red;
			if ( message.StartsWith("----") )
				color = Color.Orange;
			if ( message.StartsWith("~~~~") )
				color = Color.ForestGreen;

			return color;
		}
		#endregion

		private void SetAllSel(bool selFlag)
		{
			try
			{
				// Using reflection to set all trace flags.
				Type type;
				type = System.Type.GetType("Renbelix.Core.Tracer, Renbelix.Core");
				FieldInfo[] FieldAry = type.GetFields(BindingFlags.Static | BindingFlags.Public);
				for (int i = 0; i < FieldAry.Length; i++)
				{
					this.traceFlagItems[i].Checked = selFlag;
					// Writes the static field directly as well as forwarding, so the checkbox, the
					// field and both tracers agree.
					FieldAry[i].SetValue(null, selFlag);
					this.ForwardCheckState(this.traceFlagItems[i].Text, selFlag);
				}
				this.SaveFlagsToConfig();
			}
			catch (System.Exception e)
			{
				Engine.ReportException(e, ExceptionSeverity.Warning);
			}
		}
		private void SaveFlagsToConfig()
		{
			try
			{
				for (int i = 0; i < this.traceFlagItems.Length; i++)
				{
					config.Set("Tracer." + this.traceFlagItems[i].Text, this.traceFlagItems[i].Checked);
				}
			}
			catch (System.Exception e)
			{
				Engine.ReportException(e, ExceptionSeverity.Warning);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TraceWnd));
			this.messageTree = new System.Windows.Forms.TreeView();
			this.fileItem = new System.Windows.Forms.MenuItem();
			this.fileSaveItem = new System.Windows.Forms.MenuItem();
			this.viewItem = new System.Windows.Forms.MenuItem();
			this.viewAutoScroll = new System.Windows.Forms.MenuItem();
			this.viewSelectAll = new System.Windows.Forms.MenuItem();
			this.viewSelectNone = new System.Windows.Forms.MenuItem();
			this.SelectAll = new System.Windows.Forms.MenuItem();
			this.traceWndMenu = new System.Windows.Forms.MainMenu();
			this.editItem = new System.Windows.Forms.MenuItem();
			this.editCopyItem = new System.Windows.Forms.MenuItem();
			this.editCopyAllItem = new System.Windows.Forms.MenuItem();
			this.clearItem = new System.Windows.Forms.MenuItem();
			this.saveTraceFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// messageTree
			// 
			this.messageTree.AccessibleDescription = resources.GetString("messageTree.AccessibleDescription");
			this.messageTree.AccessibleName = resources.GetString("messageTree.AccessibleName");
			this.messageTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("messageTree.Anchor")));
			this.messageTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("messageTree.BackgroundImage")));
			this.messageTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("messageTree.Dock")));
			this.messageTree.Enabled = ((bool)(resources.GetObject("messageTree.Enabled")));
			this.messageTree.Font = ((System.Drawing.Font)(resources.GetObject("messageTree.Font")));
			this.messageTree.FullRowSelect = true;
			this.messageTree.ImageIndex = ((int)(resources.GetObject("messageTree.ImageIndex")));
			this.messageTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("messageTree.ImeMode")));
			this.messageTree.Indent = ((int)(resources.GetObject("messageTree.Indent")));
			this.messageTree.ItemHeight = ((int)(resources.GetObject("messageTree.ItemHeight")));
			this.messageTree.Location = ((System.Drawing.Point)(resources.GetObject("messageTree.Location")));
			this.messageTree.Name = "messageTree";
			this.messageTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("messageTree.RightToLeft")));
			this.messageTree.SelectedImageIndex = ((int)(resources.GetObject("messageTree.SelectedImageIndex")));
			this.messageTree.Size = ((System.Drawing.Size)(resources.GetObject("messageTree.Size")));
			this.messageTree.TabIndex = ((int)(resources.GetObject("messageTree.TabIndex")));
			this.messageTree.Text = resources.GetString("messageTree.Text");
			this.messageTree.Visible = ((bool)(resources.GetObject("messageTree.Visible")));
			// 
			// fileItem
			// 
			this.fileItem.Enabled = ((bool)(resources.GetObject("fileItem.Enabled")));
			this.fileItem.Index = 0;
			this.fileItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileSaveItem});
			this.fileItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("fileItem.Shortcut")));
			this.fileItem.ShowShortcut = ((bool)(resources.GetObject("fileItem.ShowShortcut")));
			this.fileItem.Text = resources.GetString("fileItem.Text");
			this.fileItem.Visible = ((bool)(resources.GetObject("fileItem.Visible")));
			// 
			// fileSaveItem
			// 
			this.fileSaveItem.Enabled = ((bool)(resources.GetObject("fileSaveItem.Enabled")));
			this.fileSaveItem.Index = 0;
			this.fileSaveItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("fileSaveItem.Shortcut")));
			this.fileSaveItem.ShowShortcut = ((bool)(resources.GetObject("fileSaveItem.ShowShortcut")));
			this.fileSaveItem.Text = resources.GetString("fileSaveItem.Text");
			this.fileSaveItem.Visible = ((bool)(resources.GetObject("fileSaveItem.Visible")));
			this.fileSaveItem.Click += new System.EventHandler(this.fileSaveItem_Click);
			// 
			// viewItem
			// 
			this.viewItem.Enabled = ((bool)(resources.GetObject("viewItem.Enabled")));
			this.viewItem.Index = 2;
			this.viewItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.viewAutoScroll,
																					 this.viewSelectAll,
																					 this.viewSelectNone,
																					 this.SelectAll});
			this.viewItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("viewItem.Shortcut")));
			this.viewItem.ShowShortcut = ((bool)(resources.GetObject("viewItem.ShowShortcut")));
			this.viewItem.Text = resources.GetString("viewItem.Text");
			this.viewItem.Visible = ((bool)(resources.GetObject("viewItem.Visible")));
			// 
			// viewAutoScroll
			// 
			this.viewAutoScroll.Checked = true;
			this.viewAutoScroll.Enabled = ((bool)(resources.GetObject("viewAutoScroll.Enabled")));
			this.viewAutoScroll.Index = 0;
			this.viewAutoScroll.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("viewAutoScroll.Shortcut")));
			this.viewAutoScroll.ShowShortcut = ((bool)(resources.GetObject("viewAutoScroll.ShowShortcut")));
			this.viewAutoScroll.Text = resources.GetString("viewAutoScroll.Text");
			this.viewAutoScroll.Visible = ((bool)(resources.GetObject("viewAutoScroll.Visible")));
			this.viewAutoScroll.Click += new System.EventHandler(this.viewAutoScroll_Click);
			// 
			// viewSelectAll
			// 
			this.viewSelectAll.Enabled = ((bool)(resources.GetObject("viewSelectAll.Enabled")));
			this.viewSelectAll.Index = 1;
			this.viewSelectAll.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("viewSelectAll.Shortcut")));
			this.viewSelectAll.ShowShortcut = ((bool)(resources.GetObject("viewSelectAll.ShowShortcut")));
			this.viewSelectAll.Text = resources.GetString("viewSelectAll.Text");
			this.viewSelectAll.Visible = ((bool)(resources.GetObject("viewSelectAll.Visible")));
			this.viewSelectAll.Click += new System.EventHandler(this.On_ViewSelectAll);
			// 
			// viewSelectNone
			// 
			this.viewSelectNone.Enabled = ((bool)(resources.GetObject("viewSelectNone.Enabled")));
			this.viewSelectNone.Index = 2;
			this.viewSelectNone.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("viewSelectNone.Shortcut")));
			this.viewSelectNone.ShowShortcut = ((bool)(resources.GetObject("viewSelectNone.ShowShortcut")));
			this.viewSelectNone.Text = resources.GetString("viewSelectNone.Text");
			this.viewSelectNone.Visible = ((bool)(resources.GetObject("viewSelectNone.Visible")));
			this.viewSelectNone.Click += new System.EventHandler(this.On_ViewSelectNone);
			// 
			// SelectAll
			// 
			this.SelectAll.Enabled = ((bool)(resources.GetObject("SelectAll.Enabled")));
			this.SelectAll.Index = 3;
			this.SelectAll.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("SelectAll.Shortcut")));
			this.SelectAll.ShowShortcut = ((bool)(resources.GetObject("SelectAll.ShowShortcut")));
			this.SelectAll.Text = resources.GetString("SelectAll.Text");
			this.SelectAll.Visible = ((bool)(resources.GetObject("SelectAll.Visible")));
			// 
			// traceWndMenu
			// 
			this.traceWndMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.fileItem,
																						 this.editItem,
																						 this.viewItem,
																						 this.clearItem});
			this.traceWndMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("traceWndMenu.RightToLeft")));
			// 
			// editItem
			// 
			this.editItem.Enabled = ((bool)(resources.GetObject("editItem.Enabled")));
			this.editItem.Index = 1;
			this.editItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.editCopyItem,
																					 this.editCopyAllItem});
			this.editItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("editItem.Shortcut")));
			this.editItem.ShowShortcut = ((bool)(resources.GetObject("editItem.ShowShortcut")));
			this.editItem.Text = resources.GetString("editItem.Text");
			this.editItem.Visible = ((bool)(resources.GetObject("editItem.Visible")));
			// 
			// editCopyItem
			// 
			this.editCopyItem.Enabled = ((bool)(resources.GetObject("editCopyItem.Enabled")));
			this.editCopyItem.Index = 0;
			this.editCopyItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("editCopyItem.Shortcut")));
			this.editCopyItem.ShowShortcut = ((bool)(resources.GetObject("editCopyItem.ShowShortcut")));
			this.editCopyItem.Text = resources.GetString("editCopyItem.Text");
			this.editCopyItem.Visible = ((bool)(resources.GetObject("editCopyItem.Visible")));
			this.editCopyItem.Click += new System.EventHandler(this.editCopyItem_Click);
			// 
			// editCopyAllItem
			// 
			this.editCopyAllItem.Enabled = ((bool)(resources.GetObject("editCopyAllItem.Enabled")));
			this.editCopyAllItem.Index = 1;
			this.editCopyAllItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("editCopyAllItem.Shortcut")));
			this.editCopyAllItem.ShowShortcut = ((bool)(resources.GetObject("editCopyAllItem.ShowShortcut")));
			this.editCopyAllItem.Text = resources.GetString("editCopyAllItem.Text");
			this.editCopyAllItem.Visible = ((bool)(resources.GetObject("editCopyAllItem.Visible")));
			this.editCopyAllItem.Click += new System.EventHandler(this.editCopyAllItem_Click);
			// 
			// clearItem
			// 
			this.clearItem.Enabled = ((bool)(resources.GetObject("clearItem.Enabled")));
			this.clearItem.Index = 3;
			this.clearItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("clearItem.Shortcut")));
			this.clearItem.ShowShortcut = ((bool)(resources.GetObject("clearItem.ShowShortcut")));
			this.clearItem.Text = resources.GetString("clearItem.Text");
			this.clearItem.Visible = ((bool)(resources.GetObject("clearItem.Visible")));
			this.clearItem.Click += new System.EventHandler(this.clearItem_Click);
			// 
			// saveTraceFileDialog
			// 
			this.saveTraceFileDialog.AddExtension = false;
			this.saveTraceFileDialog.FileName = "Renbelix.trace";
			this.saveTraceFileDialog.Filter = resources.GetString("saveTraceFileDialog.Filter");
			this.saveTraceFileDialog.Title = resources.GetString("saveTraceFileDialog.Title");
			// 
			// TraceWnd
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.messageTree);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			// Not a tool window: under Mono a tool window draws no menu and its close box does nothing
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.HideDontClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Menu = this.traceWndMenu;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "TraceWnd";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);
		}
		#endregion
	}
}
