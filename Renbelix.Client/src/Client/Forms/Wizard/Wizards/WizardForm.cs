/*
 * Hosts a sequence of step panels in one dialog, with a clickable list of steps beside the area
 * that shows the current step. A derived class adds steps from LoadPanels through AddWizardPanel,
 * and Initialize must be called before the form is shown, since it sets the client and config node
 * and then loads, shows and fills the steps. panelIndex is the shared state. Button and list
 * clicks go through MovePanelIndexRelative or MovePanelIndexAbsolute to internalActivatePanel,
 * where panels may veto the move, and then the buttons and list are refreshed. Finishing commits
 * every panel into configNode, commits the store and raises ApplySettings, while Cancel and
 * title-bar closes ask OnUserCancel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Renbelix.Client.Forms.Wizard.Util;
using Renbelix.Client.Forms.Wizard.Panels;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Res;

namespace Renbelix.Client.Forms.Wizard.Wizards
{
	/// <summary>
	/// This is a generic framework class for implementing wizards that comply to the prescribed 
	/// Renbelix UI philosophy. See associated documentation for detailed requirements.
	/// <para/>
	/// This form implements a navigation panel/step panel paradigm where there is a list of steps
	/// positioned on the left (or optionally on the right) of the form, and the current step being
	/// executed is displayed in the larger portion of the window. Individual steps are implemented as 
	/// controls derived from BaseWizardPanel.
	/// </summary>
	public class WizardForm: System.Windows.Forms.Form
	{
		// Method delegates and events.

		#region Properties, and events

		// Definition for the completion event handler, which is driven by Apply Settings and Finished pages.

		public delegate void ApplyWizardSettingsHandler(WizardForm sender);
		// Client code implements these to be told when the settings are to be saved and applied.
		
		public event ApplyWizardSettingsHandler ApplySettings;

		// Routine to actually fire the above event.

		protected virtual void OnApplyWizardSettings()
		{
			// Raised only from OnWizardComplete, after the store commit; with no subscribers
			// nothing happens.
			if (ApplySettings != null)
				ApplySettings(this);
		}

		#endregion

		#region Instance Data

		/// <summary>
		/// -1 means no step is shown yet.
		/// </summary>
		private int panelIndex = -1;
		
		/// <summary>
		/// Steps in display order; panelIndex and each navigation label's Tag hold indexes into
		/// this array.
		/// </summary>
		protected Renbelix.Client.Forms.Wizard.Util.WizardPanelArray panels;
		/// <summary>
		/// Maps each panel to its NavUIEntry so a state change can restyle the matching label;
		/// Hashtable.Add throws if the same panel is added twice.
		/// </summary>
		protected System.Collections.Hashtable panelNavMap;
		/// <summary>
		/// Created once in CreateNavFonts, and GetFontForPanelState picks among these three.
		/// </summary>
		protected System.Drawing.Font navFontVisited;
		protected System.Drawing.Font navFontUnvisited;
		protected System.Drawing.Font navFontCurrent;

		/// <summary>
		/// Holds the navigation labels, docked top in the order steps were added.
		/// </summary>
		private System.Windows.Forms.Panel navItemPanel;

		/// <summary>
		/// Pairs one navigation label with its panel so the label's font, back color and check mark
		/// can be recomputed from the panel's flags.
		/// </summary>
		private class NavUIEntry
		{
			static System.Drawing.Image _checkMark;
			
			public System.Windows.Forms.Label lbl;
			
			/// <summary>
			/// Used to reach the form's font and color rules each time the label is restyled.
			/// </summary>
			private WizardForm containingWizard;
			private BaseWizardPanel panelAssoc;
		
			public NavUIEntry(WizardForm owner, BaseWizardPanel panel, string label)
			{
				// The check mark is loaded once and shared by all entries. If loading fails, the
				// error is reported and entries show no check mark, and the next entry tries
				// again.
				if ( _checkMark == null )
				{
					try
					{
						_checkMark = global::Renbelix.Res.Resources.GetBitmap("Checkmark_16_{0}.png");
					}
					catch ( Exception ex )
					{
						Engine.SuspiciousException(ex);
					}
				}
			
				containingWizard = owner;
				panelAssoc = panel;
				lbl = new System.Windows.Forms.Label();
				// The leading spaces leave room for the check mark image drawn at the left.
				lbl.Text = "       " + label;
				// Top docking stacks the labels vertically; AddNavigationEntry sets their order.
				lbl.Dock = System.Windows.Forms.DockStyle.Top;
				lbl.Font = owner.GetFontForPanelState(panel);
				lbl.BackColor = owner.GetNavItemBackColorForPanelState(panel);
				// For example, a default height of 23 becomes 34.
				lbl.Height = (int)(lbl.Height * 1.5);
				// A screen device context measures the text before the label is on the form. The
				// width leaves 16 pixels beyond the text.
				Graphics g = Graphics.FromHwnd(IntPtr.Zero);
				lbl.Width = (int)g.MeasureString(label, lbl.Font).Width + 16;
				// Image and text both sit at the left, which is why the text is padded with
				// spaces.
				lbl.ImageAlign = ContentAlignment.MiddleLeft;
				lbl.TextAlign = ContentAlignment.MiddleLeft;
				// Starts without a check mark; AddNavigationEntry calls SetVisualState right after
				// construction.
				lbl.Image = null;
			}

			/// <summary>
			/// Recomputes the label from the panel's isActive, isVisited and isCompleted flags, and
			/// is run for every entry on each index or state change.
			/// </summary>
			public void SetVisualState()
			{
				lbl.Font = containingWizard.GetFontForPanelState(panelAssoc);
				lbl.BackColor = containingWizard.GetNavItemBackColorForPanelState(panelAssoc);
				// Completed steps show the shared check mark, which stays null if loading it
				// failed.
				lbl.Image = panelAssoc.isCompleted ? _checkMark : null;
				lbl.Invalidate();
			}
		}

		private Renbelix.Client.Doc.RenbelixNode renbelixNode;
		/// <summary>
		/// Handed to every panel through Init, and committed to the store when the wizard finishes.
		/// </summary>
		protected Renbelix.Client.Doc.ConfigNode configNode;

		/// <summary>
		/// Looked up from the engine in Initialize; configNode is read from its main form's root
		/// node.
		/// </summary>
		protected ClientEntity client;
		#endregion

		#region Windows Form Designer generated code
		
		#region Designer-Generated GUI Initialization Code
		private DevComponents.DotNetBar.ButtonItem wizardNavTopLabel;
		private DevComponents.DotNetBar.ButtonItem buttonItem1;
		private DevComponents.DotNetBar.PanelEx navPanel;
		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;
		private DevComponents.DotNetBar.BalloonTip hintBalloonTip;
		/// <summary>
		/// stepPanel hosts the active step panel, which internalActivatePanel adds and removes.
		/// </summary>
		private System.Windows.Forms.Panel stepPanel;
		private DevComponents.DotNetBar.PanelEx bottomPanel;
		private System.Windows.Forms.Button prevBtn;
		private System.Windows.Forms.Button nextBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		protected System.Windows.Forms.Label navCaptionLabel;
		private System.Windows.Forms.Button moreInfoButton;
		private DevComponents.DotNetBar.DotNetBarManager manager;
        private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// Builds only the controls and empty collections; steps are loaded later by Initialize.
		/// </summary>
		public WizardForm()
		{
 			InitializeComponent();
			panels = new WizardPanelArray();
			panelNavMap = new System.Collections.Hashtable();
			panelIndex = -1;
		}

		public virtual void Initialize()
		{
			client = (ClientEntity)Engine.GetEngine().GetLocalEntity("ClientEntity");
			configNode = client.MainForm.RootNode.ConfigNode;

			this.Icon = global::Renbelix.Res.Resources.GetIcon("Genie.ico");
			
			// Fonts must exist before LoadPanels, since each navigation entry asks for its font as
			// it is created. configNode must also be set by then, because AddWizardPanel hands it
			// to each panel.
			CreateNavFonts();
			// Suspended while labels are added, so the list is laid out once at ResumeLayout.
			this.navItemPanel.SuspendLayout();

			// Clearing allows Initialize to run again on the same form without duplicate steps.
			panels.Clear();
			panelNavMap.Clear();
			panelIndex = -1;

			LoadPanels();

			this.navItemPanel.ResumeLayout();

			// Shows step 0, which also refreshes buttons and list through OnIndexChanged; if that
			// step vetoes entry, no step is shown.
			ActivatePanel(0);
			UpdateControlStates();

			// Values are loaded into every panel, not only the first, once the first step is
			// shown.
			foreach (BaseWizardPanel panel in panels )
			{
				panel.LoadFormValues();
			}
		}

		#region Dispose

		/// <summary>
		/// Releases the designer components and clears the step list only when disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
                if ( components != null )
                {
                    components.Dispose();
                }

				if ( panels != null )
				{
					panels.Clear();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Windows system command codes that WndProc matches to spot a title-bar close.
		/// </summary>
		public const int SC_CLOSE = 0xF060;
		public const int WM_SYSCOMMAND = 0x112;
		/// <summary>
		/// Set by WndProc, then read and possibly reset by formClosing.
		/// </summary>
		protected bool _closeClick = false;
        
		/// <summary>
		/// Flags a title-bar close, so that formClosing asks OnUserCancel only for that path and
		/// not for closes made in code.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Trap close click.
			if ((m.Msg == WM_SYSCOMMAND) && ((int)m.WParam == SC_CLOSE))
			{
                _closeClick = true;
            }
			// Passed on in every case, so the close still reaches the Closing event.
			base.WndProc(ref m);
		}

		/// <summary>
		/// Specifies whether or not all required steps have been completed.
		/// </summary>
		protected virtual bool AllStepsComplete
		{
			get 
			{
				// Optional steps are ignored, and an empty list counts as complete.
				foreach ( BaseWizardPanel panel in panels )
				{
					if ( panel.isRequired && !panel.isCompleted )
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Specifies whether the canceling of this form is to be allowed at this time. 
		/// May be overriden by derived classes to, for example, disallow 
		/// cancel if data has been committed to the node store. The base class method 
		/// always returns true.
		/// </summary>
		protected virtual bool AllowCancel
		{
			get { return true; }
		}

		/// <summary>
		/// Specifies whether or not to display the Cancel button. The base class always returns true.
		/// </summary>
		protected virtual bool ShowCancel
		{
			get { return true; }	
		}

		/// <summary>
		/// Specifies whether the accept (apply settings) action as defined by the host is to be
		/// allowed at this time. The base class simply returns 
		/// <code>
		/// return AllStepsComplete;
		/// </code>
		/// </summary>
		protected virtual bool AllowAccept
		{
			get { return AllStepsComplete; }
		}

		/// <summary>
		/// Specifies whether or not moving to the next step is to be allowed at this time. The base
		/// class returns true when there is a following step and the current step is optional or completed.
		/// </summary>
		protected virtual bool AllowNext
		{
			get
			{
			    // With 4 steps at index 2, a following step exists (3 < 4), so Next depends on
			    // step 2 being optional or completed; at index 3 this is false.
			    return (panelIndex + 1 < panels.Count)
				  && (!currentPanel.isRequired || currentPanel.isCompleted);
			}
		}
	
		/// <summary>
		/// Specifies whether or not we are at the end of the wizard step list.
		/// </summary>
		protected virtual bool AtEndOfList
		{
			get
			{
				// With no steps this compares against -1, so it is also true before any step is
				// shown.
				return panelIndex ==  (panels.Count - 1);
			}
		}
		
		/// <summary>
		/// Specifies whether or not we are at the start of the wizard step list.
		/// </summary>
		protected virtual bool AtStartOfList
		{
			get
			{
				return panelIndex == 0;
			}
		}

		/// <summary>
		/// Specifies whether or not moving to the previous step is to be allowed at this
		/// time. If on the first step the base class returns false, otherwise true.
		/// </summary>
		protected virtual bool AllowPrev
		{
			get { return !(panelIndex == 0); }
		}

		/// <summary>
		/// Common framework for updating states. Handles back/next/etc.
		/// </summary>
		protected virtual void UpdateControlStates()
		{
			// Runs after every index or panel state change and reads currentPanel, so a step must
			// be active when it is called.
			prevBtn.Enabled = AllowPrev;
			nextBtn.Enabled = AllowNext;
			// Next is hidden only on the last step, while OK appears once all required steps are
			// complete, so both can be visible before the end.
			nextBtn.Visible = (!AtEndOfList);
			cancelBtn.Enabled = AllowCancel;
			cancelBtn.Visible = ShowCancel;
			okBtn.Visible = okBtn.Enabled = AllStepsComplete;
			moreInfoButton.Enabled = currentPanel.WantMoreInfoButton;
			moreInfoButton.Visible = currentPanel.WantMoreInfoButton;
			// Enter triggers OK on the last step and Next on the others.
			AcceptButton = AtEndOfList ? okBtn : nextBtn;
		}
		#endregion

		#region Panel/Navigation code

		protected void AddWizardPanel(BaseWizardPanel panel)
		{
			panel.Init(this, configNode);
			// Appended before its navigation entry is built, because the entry's Tag is taken from
			// panels.Count.
			panels.AddPanel(panel);
			AddNavigationEntry(panel);

			// The form only ever grows wide enough for the caption plus the widest panel, and its
			// height is unchanged. For example, width 500, caption 150 and panel 400 give 550.
			Size newSize = new Size(Math.Max(	Size.Width,
				                                navCaptionLabel.Width + panel.Width), 
											Size.Height);

			Tracer.FormatIf(Tracer.WIZARD, "Panel size {0} Old Size {1}, new size {2}",
					panel.Size, Size, newSize);

			Size = newSize;

			// Any state change the panel reports then refreshes buttons and list through
			// PanelStateChanged.
			panel.AddStateChangeHandler(
				new BaseWizardPanel.PanelStateChangedEventHandler(PanelStateChanged) );
		}

		protected void AddNavigationEntry(BaseWizardPanel panel)
		{
			NavUIEntry entry = new NavUIEntry(this, panel, panel.ShortName);
			entry.SetVisualState();
			// The tag is the panel's index, which holds only because AddWizardPanel appends to
			// panels before calling this.
			entry.lbl.Tag = panels.Count-1;
			entry.lbl.Click += new System.EventHandler(navItem_Click);
			navItemPanel.Controls.Add(entry.lbl);

			panelNavMap.Add(panel, entry);
			// Docked-top controls are laid out from the back of the z-order. Bringing each new
			// label to front therefore places it below the earlier ones, so the list reads in the
			// order steps were added.
			entry.lbl.BringToFront();
		}

		/// <summary>
		/// Looks up through panels.Find and indexes the array directly, unlike FindPanelByName,
		/// which returns null when nothing matches.
		/// </summary>
		public BaseWizardPanel FindPanel(string name)
		{
			return panels[panels.Find(name)];
		}

		/// <summary>
		/// The order is fixed. The old panel may veto leaving through OnNavigateExit, and the new
		/// one may veto entering through OnNavigateEnter. The new panel is added and brought to
		/// front before the old one is removed, so the step area is never left empty. Returns false
		/// for the current index or on either veto.
		/// </summary>
		private bool internalActivatePanel(int index)
		{
			if (index == panelIndex)
				return false;

			int oldIndex = panelIndex;
			BaseWizardPanel oldPanel = null;

			if (currentPanel != null)
			{
				if (currentPanel.OnNavigateExit())
				{
					oldPanel = currentPanel;
				}
				else
					return false;
			}

			// If the new panel vetoes, panelIndex is unchanged and the old panel stays shown.
			if (panels[index].OnNavigateEnter())
			{
				// currentPanel reads panelIndex, so from here on it means the new panel.
				panelIndex = index;
				stepPanel.Controls.Add(currentPanel);
				currentPanel.Dock = DockStyle.Fill;
				currentPanel.BringToFront();
				currentPanel.SetPreferredFocus();
				// Set before OnIndexChanged so the list shows this entry with the current font and
				// shading.
				currentPanel.isActive = true;
				// The hint is attached to the More Info button and refilled from the panel each
				// time it is entered.
				if (currentPanel.WantMoreInfoButton)
				{
					hintBalloonTip.SetBalloonCaption(moreInfoButton, currentPanel.MoreInfoCaption);
					hintBalloonTip.SetBalloonText(moreInfoButton, currentPanel.MoreInfoText);
					hintBalloonTip.Enabled = true;
					hintBalloonTip.InitialDelay = 0;
					hintBalloonTip.AutoCloseTimeOut = 0;
					hintBalloonTip.AutoClose = true;
					hintBalloonTip.CaptionIcon = System.Drawing.SystemIcons.Information;
				}
				else
					hintBalloonTip.Enabled = false;

				OnIndexChanged(oldIndex);
				if (oldPanel != null)
				{
					oldPanel.isActive = false;
					// The old panel is detached but kept in panels, so its values remain for a
					// later visit.
					stepPanel.Controls.Remove(oldPanel);
				}
				return true;
			}
			return false;
		}

		private bool ActivatePanel(int index)
		{
			// Layout is suspended around the swap so the add and remove are laid out once.
			SuspendLayout();
			bool ret = internalActivatePanel(index);
			ResumeLayout();
			return ret;	
		}

		private bool ActivatePanel(string name)
		{
			int foundIndex = panels.Find(name);
			return ActivatePanel(foundIndex);
		}

		public BaseWizardPanel FindPanelByName(string name)
		{
			foreach ( BaseWizardPanel panel in panels )
			{
				// Compares the control Name and returns null when nothing matches.
				if ( panel.Name == name )
					return panel;
			}

            return null;
		}

		/// <summary>
		/// Active takes precedence over visited, so the current step uses navFontCurrent even if
		/// visited before.
		/// </summary>
		private Font GetFontForPanelState(BaseWizardPanel panel)
		{
			Font retFont;
			if (panel.isActive)
				retFont = navFontCurrent;
			else
				retFont = panel.isVisited ? navFontVisited : navFontUnvisited;
			return retFont;
		}

		private System.Drawing.Color GetNavItemBackColorForPanelState(BaseWizardPanel panel)
		{
			if (!panel.isActive)
				return System.Drawing.Color.Transparent;
			else
			{
				// An alpha of 25 out of 255 darkens the current entry slightly over the panel
				// background.
				return System.Drawing.Color.FromArgb(25, System.Drawing.Color.Black);
			}
		}

		/// <summary>
		/// Specifies how to load panels into the form. Generally implemented by the derived class.
		/// </summary>
		protected virtual void LoadPanels()
		{
		}

		/// <summary>
		/// Accepts only 0 to Count-1; any other index returns false and nothing moves.
		/// </summary>
		private bool MovePanelIndexAbsolute(int newIndex)
		{
			if (newIndex < 0 || newIndex >= panels.Count)
				return false;
			return ActivatePanel(newIndex);
		}

		/// <summary>
		/// The delta is first applied as usual, and the panel it lands on may then replace it
		/// through NavigationDeltaOverride. For example, at step 2 with Next (delta 1), if step 3
		/// returns 2, the target becomes step 4. Only an index above Count throws. A negative index
		/// or one equal to Count makes MovePanelIndexAbsolute return false and nothing moves.
		/// </summary>
		private bool MovePanelIndexRelative(int delta)
		{
			// First calculate the new index through the application of the default algorithm.
			int index = panelIndex + delta;

			// Then apply the navigation delta override in the event that this panel has
			// odd navigation characteristics.
			index = panelIndex + panels[index].NavigationDeltaOverride(delta);

			if (index > this.panels.Count)
				throw new System.ArgumentException("Resulting panel index out of range.", "delta");
			return MovePanelIndexAbsolute(index);
		}

		/// <summary>
		/// Called from internalActivatePanel once the new panel is in place; the base refreshes the
		/// buttons first, then the list.
		/// </summary>
		protected virtual void OnIndexChanged(int oldIndex)
		{
			UpdateControlStates();
			UpdateNavigationPanel();
		}

		protected virtual void SetNavPanelEntryVisibleState(BaseWizardPanel panel)
		{
			// Panels with no entry in the map are skipped.
			NavUIEntry entry = (NavUIEntry) panelNavMap[panel];
			if (entry != null)
			{
				entry.SetVisualState();
			}
		}

		/// <summary>
		/// Restyles every entry in step order, not just the old and new ones.
		/// </summary>
		protected virtual void UpdateNavigationPanel()
		{
			foreach (BaseWizardPanel panel in panels)
			{
				SetNavPanelEntryVisibleState(panel);
			}
		}

		#endregion	

		private void CreateNavFonts()
		{
			// A new default Label supplies the base font, so the list matches the standard label
			// font.
			System.Windows.Forms.Label lbl = new Label();
			// Visited and current steps share the bold font, and the current one differs only by
			// its back color.
			navFontVisited = new System.Drawing.Font(lbl.Font, FontStyle.Bold);
			navFontUnvisited = new System.Drawing.Font(lbl.Font, FontStyle.Regular);
			navFontCurrent = new System.Drawing.Font(lbl.Font, FontStyle.Bold);
		}

		#region Client Populate methods

		/// <summary>
		/// Returns the current panel instance.
		/// </summary>
		public BaseWizardPanel currentPanel
		{
			// Null before the first activation or when there are no steps.
			get { return (panelIndex == -1 || panels.Count == 0) ? null : panels[panelIndex]; }
		}

		public RenbelixNode RenbelixNode
		{
			get { return renbelixNode; }
			set { renbelixNode = value; }
		}
		#endregion

		#region Panel state chang logic

		/// <summary>
		/// Runs the same refresh as OnIndexChanged without moving; sender and arguments are not
		/// read.
		/// </summary>
		public void PanelStateChanged(BaseWizardPanel sender, BaseWizardPanel.PanelStateChangeEventArgs e)
		{
			UpdateControlStates();
			UpdateNavigationPanel();
		}

		#endregion

		/// <summary>
		/// The base allows every cancel; both the Cancel button and the title-bar close ask this.
		/// </summary>
		protected virtual bool OnUserCancel()
		{
			return true;
		}

		/// <summary>
		/// Creates the controls, reads their settings from the form's resources, and wires the
		/// button clicks and the Closing event to the handlers below.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardForm));
			this.manager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.hintBalloonTip = new DevComponents.DotNetBar.BalloonTip();
			this.stepPanel = new System.Windows.Forms.Panel();
			this.bottomPanel = new DevComponents.DotNetBar.PanelEx();
			this.nextBtn = new System.Windows.Forms.Button();
			this.moreInfoButton = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.prevBtn = new System.Windows.Forms.Button();
			this.wizardNavTopLabel = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
			this.navPanel = new DevComponents.DotNetBar.PanelEx();
			this.navItemPanel = new System.Windows.Forms.Panel();
			this.navCaptionLabel = new System.Windows.Forms.Label();
			this.stepPanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.navPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// manager
			// 
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
			this.manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
			this.manager.BottomDockSite = this.barBottomDockSite;
			this.manager.DefinitionName = "WizardForm.manager.xml";
			this.manager.LeftDockSite = this.barLeftDockSite;
			this.manager.ParentForm = this;
			this.manager.RightDockSite = this.barRightDockSite;
			this.manager.TopDockSite = this.barTopDockSite;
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
			// barRightDockSite
			// 
			this.barRightDockSite.AccessibleDescription = resources.GetString("barRightDockSite.AccessibleDescription");
			this.barRightDockSite.AccessibleName = resources.GetString("barRightDockSite.AccessibleName");
			this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barRightDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barRightDockSite.Anchor")));
			this.barRightDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barRightDockSite.BackgroundImage")));
			this.barRightDockSite.BackgroundImageAlpha = ((byte)(255));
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
			// stepPanel
			// 
			this.stepPanel.AccessibleDescription = resources.GetString("stepPanel.AccessibleDescription");
			this.stepPanel.AccessibleName = resources.GetString("stepPanel.AccessibleName");
			this.stepPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepPanel.Anchor")));
			this.stepPanel.AutoScroll = ((bool)(resources.GetObject("stepPanel.AutoScroll")));
			this.stepPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("stepPanel.AutoScrollMargin")));
			this.stepPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("stepPanel.AutoScrollMinSize")));
			this.stepPanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.stepPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepPanel.BackgroundImage")));
			this.stepPanel.Controls.Add(this.bottomPanel);
			this.stepPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepPanel.Dock")));
			this.stepPanel.Enabled = ((bool)(resources.GetObject("stepPanel.Enabled")));
			this.stepPanel.Font = ((System.Drawing.Font)(resources.GetObject("stepPanel.Font")));
			this.stepPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepPanel.ImeMode")));
			this.stepPanel.Location = ((System.Drawing.Point)(resources.GetObject("stepPanel.Location")));
			this.stepPanel.Name = "stepPanel";
			this.stepPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepPanel.RightToLeft")));
			this.stepPanel.Size = ((System.Drawing.Size)(resources.GetObject("stepPanel.Size")));
			this.stepPanel.TabIndex = ((int)(resources.GetObject("stepPanel.TabIndex")));
			this.stepPanel.Text = resources.GetString("stepPanel.Text");
			this.stepPanel.Visible = ((bool)(resources.GetObject("stepPanel.Visible")));
			// 
			// bottomPanel
			// 
			this.bottomPanel.AccessibleDescription = resources.GetString("bottomPanel.AccessibleDescription");
			this.bottomPanel.AccessibleName = resources.GetString("bottomPanel.AccessibleName");
			this.bottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bottomPanel.Anchor")));
			this.bottomPanel.AutoScroll = ((bool)(resources.GetObject("bottomPanel.AutoScroll")));
			this.bottomPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("bottomPanel.AutoScrollMargin")));
			this.bottomPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("bottomPanel.AutoScrollMinSize")));
			this.bottomPanel.Controls.Add(this.nextBtn);
			this.bottomPanel.Controls.Add(this.moreInfoButton);
			this.bottomPanel.Controls.Add(this.okBtn);
			this.bottomPanel.Controls.Add(this.cancelBtn);
			this.bottomPanel.Controls.Add(this.prevBtn);
			this.bottomPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bottomPanel.Dock")));
			this.bottomPanel.Enabled = ((bool)(resources.GetObject("bottomPanel.Enabled")));
			this.bottomPanel.Font = ((System.Drawing.Font)(resources.GetObject("bottomPanel.Font")));
			this.bottomPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bottomPanel.ImeMode")));
			this.bottomPanel.Location = ((System.Drawing.Point)(resources.GetObject("bottomPanel.Location")));
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bottomPanel.RightToLeft")));
			this.bottomPanel.Size = ((System.Drawing.Size)(resources.GetObject("bottomPanel.Size")));
			this.bottomPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.bottomPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.bottomPanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.bottomPanel.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tiled;
			this.bottomPanel.Style.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
			this.bottomPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBorder;
			this.bottomPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
			this.bottomPanel.Style.GradientAngle = 90;
			this.bottomPanel.TabIndex = ((int)(resources.GetObject("bottomPanel.TabIndex")));
			this.bottomPanel.Text = resources.GetString("bottomPanel.Text");
			this.bottomPanel.Visible = ((bool)(resources.GetObject("bottomPanel.Visible")));
			// 
			// nextBtn
			// 
			this.nextBtn.AccessibleDescription = resources.GetString("nextBtn.AccessibleDescription");
			this.nextBtn.AccessibleName = resources.GetString("nextBtn.AccessibleName");
			this.nextBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("nextBtn.Anchor")));
			this.nextBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("nextBtn.BackgroundImage")));
			this.nextBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("nextBtn.Dock")));
			this.nextBtn.Enabled = ((bool)(resources.GetObject("nextBtn.Enabled")));
			this.nextBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("nextBtn.FlatStyle")));
			this.nextBtn.Font = ((System.Drawing.Font)(resources.GetObject("nextBtn.Font")));
			this.nextBtn.Image = ((System.Drawing.Image)(resources.GetObject("nextBtn.Image")));
			this.nextBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("nextBtn.ImageAlign")));
			this.nextBtn.ImageIndex = ((int)(resources.GetObject("nextBtn.ImageIndex")));
			this.nextBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("nextBtn.ImeMode")));
			this.nextBtn.Location = ((System.Drawing.Point)(resources.GetObject("nextBtn.Location")));
			this.nextBtn.Name = "nextBtn";
			this.nextBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("nextBtn.RightToLeft")));
			this.nextBtn.Size = ((System.Drawing.Size)(resources.GetObject("nextBtn.Size")));
			this.nextBtn.TabIndex = ((int)(resources.GetObject("nextBtn.TabIndex")));
			this.nextBtn.Text = resources.GetString("nextBtn.Text");
			this.nextBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("nextBtn.TextAlign")));
			this.nextBtn.Visible = ((bool)(resources.GetObject("nextBtn.Visible")));
			this.nextBtn.Click += new System.EventHandler(this.nextBtn_Click);
			// 
			// moreInfoButton
			// 
			this.moreInfoButton.AccessibleDescription = resources.GetString("moreInfoButton.AccessibleDescription");
			this.moreInfoButton.AccessibleName = resources.GetString("moreInfoButton.AccessibleName");
			this.moreInfoButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("moreInfoButton.Anchor")));
			this.moreInfoButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("moreInfoButton.BackgroundImage")));
			this.moreInfoButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("moreInfoButton.Dock")));
			this.moreInfoButton.Enabled = ((bool)(resources.GetObject("moreInfoButton.Enabled")));
			this.moreInfoButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("moreInfoButton.FlatStyle")));
			this.moreInfoButton.Font = ((System.Drawing.Font)(resources.GetObject("moreInfoButton.Font")));
			this.moreInfoButton.Image = ((System.Drawing.Image)(resources.GetObject("moreInfoButton.Image")));
			this.moreInfoButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("moreInfoButton.ImageAlign")));
			this.moreInfoButton.ImageIndex = ((int)(resources.GetObject("moreInfoButton.ImageIndex")));
			this.moreInfoButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("moreInfoButton.ImeMode")));
			this.moreInfoButton.Location = ((System.Drawing.Point)(resources.GetObject("moreInfoButton.Location")));
			this.moreInfoButton.Name = "moreInfoButton";
			this.moreInfoButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("moreInfoButton.RightToLeft")));
			this.moreInfoButton.Size = ((System.Drawing.Size)(resources.GetObject("moreInfoButton.Size")));
			this.moreInfoButton.TabIndex = ((int)(resources.GetObject("moreInfoButton.TabIndex")));
			this.moreInfoButton.Text = resources.GetString("moreInfoButton.Text");
			this.moreInfoButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("moreInfoButton.TextAlign")));
			this.moreInfoButton.Visible = ((bool)(resources.GetObject("moreInfoButton.Visible")));
			this.moreInfoButton.Click += new System.EventHandler(this.moreInfoButton_Click);
			// 
			// okBtn
			// 
			this.okBtn.AccessibleDescription = resources.GetString("okBtn.AccessibleDescription");
			this.okBtn.AccessibleName = resources.GetString("okBtn.AccessibleName");
			this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("okBtn.Anchor")));
			this.okBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("okBtn.BackgroundImage")));
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("okBtn.Dock")));
			this.okBtn.Enabled = ((bool)(resources.GetObject("okBtn.Enabled")));
			this.okBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("okBtn.FlatStyle")));
			this.okBtn.Font = ((System.Drawing.Font)(resources.GetObject("okBtn.Font")));
			this.okBtn.Image = ((System.Drawing.Image)(resources.GetObject("okBtn.Image")));
			this.okBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okBtn.ImageAlign")));
			this.okBtn.ImageIndex = ((int)(resources.GetObject("okBtn.ImageIndex")));
			this.okBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("okBtn.ImeMode")));
			this.okBtn.Location = ((System.Drawing.Point)(resources.GetObject("okBtn.Location")));
			this.okBtn.Name = "okBtn";
			this.okBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("okBtn.RightToLeft")));
			this.okBtn.Size = ((System.Drawing.Size)(resources.GetObject("okBtn.Size")));
			this.okBtn.TabIndex = ((int)(resources.GetObject("okBtn.TabIndex")));
			this.okBtn.Text = resources.GetString("okBtn.Text");
			this.okBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okBtn.TextAlign")));
			this.okBtn.Visible = ((bool)(resources.GetObject("okBtn.Visible")));
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.AccessibleDescription = resources.GetString("cancelBtn.AccessibleDescription");
			this.cancelBtn.AccessibleName = resources.GetString("cancelBtn.AccessibleName");
			this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cancelBtn.Anchor")));
			this.cancelBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cancelBtn.BackgroundImage")));
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cancelBtn.Dock")));
			this.cancelBtn.Enabled = ((bool)(resources.GetObject("cancelBtn.Enabled")));
			this.cancelBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cancelBtn.FlatStyle")));
			this.cancelBtn.Font = ((System.Drawing.Font)(resources.GetObject("cancelBtn.Font")));
			this.cancelBtn.Image = ((System.Drawing.Image)(resources.GetObject("cancelBtn.Image")));
			this.cancelBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelBtn.ImageAlign")));
			this.cancelBtn.ImageIndex = ((int)(resources.GetObject("cancelBtn.ImageIndex")));
			this.cancelBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cancelBtn.ImeMode")));
			this.cancelBtn.Location = ((System.Drawing.Point)(resources.GetObject("cancelBtn.Location")));
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cancelBtn.RightToLeft")));
			this.cancelBtn.Size = ((System.Drawing.Size)(resources.GetObject("cancelBtn.Size")));
			this.cancelBtn.TabIndex = ((int)(resources.GetObject("cancelBtn.TabIndex")));
			this.cancelBtn.Text = resources.GetString("cancelBtn.Text");
			this.cancelBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelBtn.TextAlign")));
			this.cancelBtn.Visible = ((bool)(resources.GetObject("cancelBtn.Visible")));
			this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
			// 
			// prevBtn
			// 
			this.prevBtn.AccessibleDescription = resources.GetString("prevBtn.AccessibleDescription");
			this.prevBtn.AccessibleName = resources.GetString("prevBtn.AccessibleName");
			this.prevBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("prevBtn.Anchor")));
			this.prevBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prevBtn.BackgroundImage")));
			this.prevBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("prevBtn.Dock")));
			this.prevBtn.Enabled = ((bool)(resources.GetObject("prevBtn.Enabled")));
			this.prevBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("prevBtn.FlatStyle")));
			this.prevBtn.Font = ((System.Drawing.Font)(resources.GetObject("prevBtn.Font")));
			this.prevBtn.Image = ((System.Drawing.Image)(resources.GetObject("prevBtn.Image")));
			this.prevBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("prevBtn.ImageAlign")));
			this.prevBtn.ImageIndex = ((int)(resources.GetObject("prevBtn.ImageIndex")));
			this.prevBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("prevBtn.ImeMode")));
			this.prevBtn.Location = ((System.Drawing.Point)(resources.GetObject("prevBtn.Location")));
			this.prevBtn.Name = "prevBtn";
			this.prevBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("prevBtn.RightToLeft")));
			this.prevBtn.Size = ((System.Drawing.Size)(resources.GetObject("prevBtn.Size")));
			this.prevBtn.TabIndex = ((int)(resources.GetObject("prevBtn.TabIndex")));
			this.prevBtn.Text = resources.GetString("prevBtn.Text");
			this.prevBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("prevBtn.TextAlign")));
			this.prevBtn.Visible = ((bool)(resources.GetObject("prevBtn.Visible")));
			this.prevBtn.Click += new System.EventHandler(this.prevBtn_Click);
			// 
			// wizardNavTopLabel
			// 
			this.wizardNavTopLabel.Checked = true;
			this.wizardNavTopLabel.Image = ((System.Drawing.Image)(resources.GetObject("wizardNavTopLabel.Image")));
			this.wizardNavTopLabel.Name = "wizardNavTopLabel";
			this.wizardNavTopLabel.OptionGroup = "navBar";
			this.wizardNavTopLabel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.wizardNavTopLabel.Tag = resources.GetString("wizardNavTopLabel.Tag");
			this.wizardNavTopLabel.Text = resources.GetString("wizardNavTopLabel.Text");
			this.wizardNavTopLabel.Tooltip = resources.GetString("wizardNavTopLabel.Tooltip");
			// 
			// buttonItem1
			// 
			this.buttonItem1.Checked = true;
			this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
			this.buttonItem1.Name = "buttonItem1";
			this.buttonItem1.OptionGroup = "navBar";
			this.buttonItem1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.buttonItem1.Tag = resources.GetString("buttonItem1.Tag");
			this.buttonItem1.Text = resources.GetString("buttonItem1.Text");
			this.buttonItem1.Tooltip = resources.GetString("buttonItem1.Tooltip");
			// 
			// navPanel
			// 
			this.navPanel.AccessibleDescription = resources.GetString("navPanel.AccessibleDescription");
			this.navPanel.AccessibleName = resources.GetString("navPanel.AccessibleName");
			this.navPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("navPanel.Anchor")));
			this.navPanel.AutoScroll = ((bool)(resources.GetObject("navPanel.AutoScroll")));
			this.navPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("navPanel.AutoScrollMargin")));
			this.navPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("navPanel.AutoScrollMinSize")));
			this.navPanel.Controls.Add(this.navItemPanel);
			this.navPanel.Controls.Add(this.navCaptionLabel);
			this.navPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("navPanel.Dock")));
			this.navPanel.Enabled = ((bool)(resources.GetObject("navPanel.Enabled")));
			this.navPanel.Font = ((System.Drawing.Font)(resources.GetObject("navPanel.Font")));
			this.navPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("navPanel.ImeMode")));
			this.navPanel.Location = ((System.Drawing.Point)(resources.GetObject("navPanel.Location")));
			this.navPanel.Name = "navPanel";
			this.navPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("navPanel.RightToLeft")));
			this.navPanel.Size = ((System.Drawing.Size)(resources.GetObject("navPanel.Size")));
			this.navPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.navPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.navPanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.navPanel.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tiled;
			this.navPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBorder;
			this.navPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
			this.navPanel.Style.GradientAngle = 90;
			this.navPanel.TabIndex = ((int)(resources.GetObject("navPanel.TabIndex")));
			this.navPanel.Text = resources.GetString("navPanel.Text");
			this.navPanel.Visible = ((bool)(resources.GetObject("navPanel.Visible")));
			// 
			// navItemPanel
			// 
			this.navItemPanel.AccessibleDescription = resources.GetString("navItemPanel.AccessibleDescription");
			this.navItemPanel.AccessibleName = resources.GetString("navItemPanel.AccessibleName");
			this.navItemPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("navItemPanel.Anchor")));
			this.navItemPanel.AutoScroll = ((bool)(resources.GetObject("navItemPanel.AutoScroll")));
			this.navItemPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("navItemPanel.AutoScrollMargin")));
			this.navItemPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("navItemPanel.AutoScrollMinSize")));
			this.navItemPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("navItemPanel.BackgroundImage")));
			this.navItemPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("navItemPanel.Dock")));
			this.navItemPanel.Enabled = ((bool)(resources.GetObject("navItemPanel.Enabled")));
			this.navItemPanel.Font = ((System.Drawing.Font)(resources.GetObject("navItemPanel.Font")));
			this.navItemPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("navItemPanel.ImeMode")));
			this.navItemPanel.Location = ((System.Drawing.Point)(resources.GetObject("navItemPanel.Location")));
			this.navItemPanel.Name = "navItemPanel";
			this.navItemPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("navItemPanel.RightToLeft")));
			this.navItemPanel.Size = ((System.Drawing.Size)(resources.GetObject("navItemPanel.Size")));
			this.navItemPanel.TabIndex = ((int)(resources.GetObject("navItemPanel.TabIndex")));
			this.navItemPanel.Text = resources.GetString("navItemPanel.Text");
			this.navItemPanel.Visible = ((bool)(resources.GetObject("navItemPanel.Visible")));
			// 
			// navCaptionLabel
			// 
			this.navCaptionLabel.AccessibleDescription = resources.GetString("navCaptionLabel.AccessibleDescription");
			this.navCaptionLabel.AccessibleName = resources.GetString("navCaptionLabel.AccessibleName");
			this.navCaptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("navCaptionLabel.Anchor")));
			this.navCaptionLabel.AutoSize = ((bool)(resources.GetObject("navCaptionLabel.AutoSize")));
			this.navCaptionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("navCaptionLabel.Dock")));
			this.navCaptionLabel.Enabled = ((bool)(resources.GetObject("navCaptionLabel.Enabled")));
			this.navCaptionLabel.Font = ((System.Drawing.Font)(resources.GetObject("navCaptionLabel.Font")));
			this.navCaptionLabel.Image = ((System.Drawing.Image)(resources.GetObject("navCaptionLabel.Image")));
			this.navCaptionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("navCaptionLabel.ImageAlign")));
			this.navCaptionLabel.ImageIndex = ((int)(resources.GetObject("navCaptionLabel.ImageIndex")));
			this.navCaptionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("navCaptionLabel.ImeMode")));
			this.navCaptionLabel.Location = ((System.Drawing.Point)(resources.GetObject("navCaptionLabel.Location")));
			this.navCaptionLabel.Name = "navCaptionLabel";
			this.navCaptionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("navCaptionLabel.RightToLeft")));
			this.navCaptionLabel.Size = ((System.Drawing.Size)(resources.GetObject("navCaptionLabel.Size")));
			this.navCaptionLabel.TabIndex = ((int)(resources.GetObject("navCaptionLabel.TabIndex")));
			this.navCaptionLabel.Text = resources.GetString("navCaptionLabel.Text");
			this.navCaptionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("navCaptionLabel.TextAlign")));
			this.navCaptionLabel.Visible = ((bool)(resources.GetObject("navCaptionLabel.Visible")));
			// 
			// WizardForm
			// 
			this.AcceptButton = this.nextBtn;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cancelBtn;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.barLeftDockSite);
			this.Controls.Add(this.barRightDockSite);
			this.Controls.Add(this.barTopDockSite);
			this.Controls.Add(this.barBottomDockSite);
			this.Controls.Add(this.stepPanel);
			this.Controls.Add(this.navPanel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "WizardForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.formClosing);
			this.stepPanel.ResumeLayout(false);
			this.bottomPanel.ResumeLayout(false);
			this.navPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Event handlers

		private void prevBtn_Click(object sender, System.EventArgs e)
		{
			// Previous moves by -1, subject to the landing panel's NavigationDeltaOverride.
			MovePanelIndexRelative(-1);
		}

		private void nextBtn_Click(object sender, System.EventArgs e)
		{
			MovePanelIndexRelative(1);
		}

		/// <summary>
		/// The form is hidden, not closed or disposed.
		/// </summary>
		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			// A derived class can refuse the cancel by returning false.
			if (OnUserCancel())
				Hide();
		}

		private void formClosing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			if ( _closeClick )
			{
				// On a refused cancel the flag is reset, so a later close made in code is not
				// taken for a user cancel.
				if ( !OnUserCancel())
				{
					_closeClick = false;
					e.Cancel = true;
				}
			}
		}
	
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			// Values are committed before the result is set. If committing throws, the dialog is
			// neither marked OK nor hidden.
			OnWizardComplete();
			DialogResult = DialogResult.OK;
			Hide();
		}

		private void navItem_Click(object sender, System.EventArgs e)
		{
			Label label = (Label) sender;
			// The Tag holds the step index set in AddNavigationEntry.
			int foundIndex = (int) label.Tag;
			// Only steps already visited can be reached from the list.
			if (panels[foundIndex].isVisited)
				MovePanelIndexAbsolute(foundIndex);
		}

		private void moreInfoButton_Click(object sender, System.EventArgs e)
		{
			// The button is enabled only when the current panel asks for it, so a step is active
			// here.
			currentPanel.OnMoreInfoClick();
		}

		/// <summary>
		/// Every panel writes into configNode first, and the store is then committed once.
		/// Listeners hear of it only after that commit.
		/// </summary>
		protected virtual void OnWizardComplete()
		{
			// Panels commit in step order before the single store commit.
			foreach (BaseWizardPanel panel in panels)
			{
				panel.CommitFormValues();
			}

			configNode.CommitToStore();
			OnApplyWizardSettings();
		}

		#endregion
	}
}
