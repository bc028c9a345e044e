using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using Renbelix.Client.Forms.Wizard.Wizards;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Res;

namespace Renbelix.Client.Forms.Wizard.Panels
{
    /// <summary>
    /// A panel for embedding inside a WizardForm
    /// </summary>
    public class BaseWizardPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label panelCaption;
        /// <summary>
        /// The control that is to be focused when SetPreferredFocus is called.
        /// </summary>
        protected System.Windows.Forms.Control preferredFocusControl = null;
        private Color startColor;
        private Color endColor;

        /// <summary>
        /// Args for the PanelStateChangedEventHandler.
        /// </summary>
        public class PanelStateChangeEventArgs : System.EventArgs
        {
            /// <summary>
            /// the property whose state has changed.
            /// </summary>
            public readonly string eventName;

            public PanelStateChangeEventArgs(string eventName)
            {
                this.eventName = eventName;
            }
        }

        public delegate void PanelStateChangedEventHandler(BaseWizardPanel sender, PanelStateChangeEventArgs e);

        /// <summary>
        /// When the the values in a panel change,
        /// it can affect whether :
        ///   buttons are displayed to let the user move past the panel
        ///   the panel is marked as optional or required
        /// </summary>
        protected event PanelStateChangedEventHandler stateChangeHandler;

        /// <summary>
        /// Had the panel been activated?  Used to understand the panel's state, and
        /// to send events to the panel.
        /// </summary>
        protected bool active = false;

        /// <summary>
        /// Has the panel been visited before?  Used to understand the panel's state.
        /// </summary>
        protected bool visited = false;

        /// <summary>
        /// Has the panel been completed?  Backs the isComplation property.
        /// </summary>
        protected bool completed = false;

        /// <summary>
        /// Does this panel have a more info button?
        /// </summary>
        protected bool wantMoreInfoButton = false;

        public BaseWizardPanel()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// called before panel is visible and before navigation events, to allow the panel to setup stuff.
        /// </summary>
        public virtual void Init(WizardForm wizFrm, ConfigNode config)
        {
            configNode = config;

            // Children use transparent backgrounds, so they show the gradient that OnPaint draws.
            // The BackColor only needs to match the gradient's top colour.
            this.BackColor = Resources.BackgroundStartColor;
            startColor = Resources.BackgroundStartColor;
            endColor = Resources.BackgroundEndColor;
            SetPanelImage("Genie_48_{0}.png");
            // An explicitly set ShortName is kept. Otherwise it copies the caption that the
            // subclass's designer resources already applied, so an empty caption gives an empty
            // ShortName.
            if (ShortName == null)
            {
                ShortName = PanelCaption;
            }

            // This reads WantMoreInfoButton, so a subclass must set wantMoreInfoButton in its
            // constructor, before the wizard calls Init. Otherwise the more-info text and caption
            // are left null.
            InitMoreInfoFields();

            containingForm = wizFrm;
        }

        public void AddStateChangeHandler(PanelStateChangedEventHandler handler)
        {
            // The event is protected, so outside code subscribes only through this method. Adding
            // the same handler twice makes it run twice.
            stateChangeHandler += handler;
        }

        /// <summary>
        /// convention for getting the panel caption.  The base class CANNOT find the
        /// panelCaption string resource because its name depends on the subclass's name.
        /// </summary>
        /// <returns></returns>
        public virtual string GetPanelCaptionString()
        {
            // The lookup uses the concrete subclass's own resources, which is why the base class
            // cannot hold the caption itself.
            ResourceManager RM = new ResourceManager(this.GetType());
            string caption = RM.GetString("_panelCaptionTextLbl.Text");
            if (caption != null)
            {
                return caption;
            }

            // A panel without the "_panelCaptionTextLbl.Text" entry throws instead of getting a
            // blank caption.
            throw new Exception(String.Format("navCaption.Text string resource missing from BaseWizardPanel {0} resources file ", RM.ToString()));
        }

        /// <summary>
        /// panels can specify a custom advance of >1.  This is currently done by panels which are required only
        /// when certain preconditions are met. (Like restore from network) The plumber in Wizards.cs will resume
        /// at the next following panel that says "yes-I-am-in-effect".  We don't look beyond that little bit.
        /// </summary>
        /// <param name="curDelta">delta coming in</param>
        /// <returns>diddled to skip to a following been-there-done-that panel.</returns>
        public virtual int NavigationDeltaOverride(int curDelta)
        {
            // Base panels never skip: the incoming delta passes through unchanged.
            return curDelta;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Rectangle.IsEmpty is true only for a zero-by-zero client area, such as while
            // minimized. LinearGradientBrush rejects a rectangle with no area.
            if (!ClientRectangle.IsEmpty)
            {
                // Vertical mode puts the start colour at the top edge and the end colour at the
                // bottom.
                LinearGradientBrush b = new LinearGradientBrush(ClientRectangle,
                    BackgroundStartColor, BackgroundEndColor, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(b, ClientRectangle);
            }
            // The base call comes after the fill so that Paint handlers draw on top of the
            // gradient.
            base.OnPaint(e);
        }

        /// <summary>
        /// called by wizard before navigation entry.  Lets panel do whatever it wants. it can return false to delay
        /// from entering for various reasons.
        /// </summary>
        /// <returns></returns>
        public virtual bool OnNavigateEnter()
        {
            // Visited is set before active and stays true after exit, so a panel can tell a first
            // entry from a return visit.
            isVisited = true;
            isActive = true;
            return true;
        }

        /// <summary>
        /// called by wizard needing us to perform an exit, or cancellation.
        /// </summary>
        /// <returns></returns>
        public virtual bool OnNavigateExit()
        {
            // Only the active flag is cleared. The visited and completed flags survive leaving the
            // panel.
            isActive = false;
            return true;
        }


        /// <summary>
        /// Sets focus to the control that has been saved, as:
        ///
        /// <c>
        /// preferredFocusControl = MyComputerNameTBox;
        /// </c>
        ///
        /// </summary>
        /// <returns>true if there was a preferred control to set focus on, otherwise, false.</returns>
        public virtual bool SetPreferredFocus()
        {
            // Subclasses normally set preferredFocusControl in LoadFormValues. Before that, this
            // returns false and focus is left alone.
            if (null != preferredFocusControl)
            {
                preferredFocusControl.Focus();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the image displayed in the corner of the panel.
        /// Fails silently if the image resource wasn't found.
        /// </summary>
        /// <param name="imageFormatName">example: "Genie_48{0}.png" - the resource image
        /// named below will be loaded.</param>
        public virtual void SetPanelImage(string imageFormatName)
        {
            try
            {
                pictureBox.Image = Resources.GetBitmap(imageFormatName);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Called when the more info button is clicked and WantMoreInfoButton was true at setup.
        /// Subclasses can officiate overriding this event
        /// </summary>
        public virtual void OnMoreInfoClick()
        {
        }

        private void BaseWizardPanel_Load(object sender, EventArgs e)
        {
            // LoadFormValues runs only at run time. Init has supplied configNode before the panel
            // is first shown, but a panel hosted in the designer never gets Init, and subclass
            // loaders such as EasySharingPanel's read configNode directly.
            if (DesignMode)
            {
            }
            else
            {
                LoadFormValues();
            }
        }

        /// <summary>
        /// this overload should fill in the values on the form so the user can edit the settings.
        /// derived classes will generally need to add to this logic.
        /// </summary>
        public virtual void LoadFormValues()
        {
        }

        /// <summary>
        /// this overload ought to copy data to internal structs to be submitted on a wizard close event.
        /// </summary>
        public virtual void CommitFormValues()
        {
        }

        /// <summary>
        /// Gets the given panel resource string, with a standard key formed from <paramref name="panelName"/>
        /// and <paramref name="itemName"/>.  The full string key is given by formatting:
        ///
        /// <code>
        /// ConfigWizard.PanelData.{0}.{1}
        /// </code>
        /// with <paramref name="panelName"/> provided as <c>{0}</c>, and
        /// <paramref name="itemName"/> as <c>{1}</c>.
        ///
        /// The intention is to allow subclasses of <see cref="BaseWizardPanel"/> to use their own name
        /// and provide <paramref name="itemName"/> and have the full panel resource string returned.
        /// </summary>
        /// <param name="panelName">i.e. GetType().ToString()</param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public string GetPanelResourceString(string panelName, string itemName)
        {
            // For example, panelName "EasySharingPanel" and itemName "Title" give the key
            // "ConfigWizard.PanelData.EasySharingPanel.Title".
            return Resources.GetString(string.Format("ConfigWizard.PanelData.{0}.{1}", panelName, itemName));
        }

        private void InitMoreInfoFields()
        {
            if (WantMoreInfoButton)
            {
                // The key is built from PanelResourceID. For EasySharingPanel this gives
                // "BaseWizardPanel.MoreInfo.EasySharingPanel.Text".
                string textKey = String.Format("BaseWizardPanel.MoreInfo.{0}.Text", PanelResourceID);
                moreInfoText = Resources.GetString(textKey);
                // A missing entry yields visible placeholder text naming the key, rather than an
                // empty dialog.
                if (moreInfoText == null)
                {
                    moreInfoText =
                    String.Format(
                        "This is a placeholder message.\n\n"
                        + "No resource entry is available for this panel."
                        + "\n\nPlease add an entry named '{0}' to StringTable.resx",
                        textKey
                        );
                }
                try
                {
                    moreInfoCaption = Resources.Format(String.Format("BaseWizardPanel.MoreInfo.{0}.Caption", PanelResourceID),
                        PanelCaption);
                }
                catch (Exception x)
                {
                    Engine.BenignException(x);
                    moreInfoCaption = Resources.Format("BaseWizardPanel.MoreInfo.DefaultCaption", PanelCaption);
                }
                Tracer.FormatIf(Tracer.WIZARD, "Panel {0} - More Info Caption = '{1}' Text = '{2}'", Name, moreInfoCaption, moreInfoText);
            }
            //we don't support the more info button, cleanup to be sure.
            else
            {
                // Both are cleared so MoreInfoCaption and MoreInfoText return null for panels
                // without the button.
                moreInfoText = null;
                moreInfoCaption = null;
            }
        }

        protected WizardForm containingForm;
        protected string shortName;
        protected ConfigNode configNode;
        protected string moreInfoCaption;
        protected string moreInfoText;


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseWizardPanel));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.panelCaption = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.pictureBox);
            this.panel1.Controls.Add(this.panelCaption);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.Name = "panel1";
            //
            // pictureBox
            //
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            //
            // panelCaption
            //
            resources.ApplyResources(this.panelCaption, "panelCaption");
            this.panelCaption.BackColor = System.Drawing.Color.Transparent;
            this.panelCaption.Name = "panelCaption";
            //
            // BaseWizardPanel
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "BaseWizardPanel";
            this.Load += new System.EventHandler(this.BaseWizardPanel_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        public virtual string MoreInfoCaption { get { return moreInfoCaption; } }

        public virtual string MoreInfoText { get { return moreInfoText; } }

        /// <summary>
        /// Gets the panel's resource ID (with which resource strings can be retrieved).
        /// The panel is expected to have a single namespace token preceding its name precedes
        /// its name.  For instance, <c>"Renbelix.Client.Forms.Wizard.Panels.EasySharingPanel"</c>, which
        /// would retrieve a Panel ID of <c>"EasySharingPanel"</c>.
        ///
        /// If the panel instance does not have a namespace prefix, the entire name is returned.
        /// If the panel instance has multiple namespace prefixes, the last portion is returned.
        /// </summary>
        public string PanelResourceID
        {
            get
            {
                string panelfullname = this.GetType().ToString();
                string[] tokens = panelfullname.Split('.');
                // For "Renbelix.Client.Forms.Wizard.Panels.EasySharingPanel" the last token is
                // "EasySharingPanel". A name without dots comes back whole.
                return tokens[tokens.Length - 1];
            }
        }

        /// <summary>
        /// Wethet the panel wants any more info button.
        /// </summary>
        public virtual bool WantMoreInfoButton
        {
            get
            {
                return wantMoreInfoButton;
            }
        }

        [Description("Required.  The title of this panel.  This is used for panel's caption.  If ShortName is not set explicitly, ShortName will be set to this value.")]
        [Category("Appearance")]
        public string PanelCaption
        {
            get
            {
                return panelCaption.Text;
            }
            set
            {
                panelCaption.Text = value;
            }
        }

        [Category("Appearance")]
        [Description("Optional. The short name for this panel.  This may be used for navigation, or other purposes.  If not set explicitly, will use PanelCaption")]
        public string ShortName
        {
            get
            {
                return this.shortName;
            }
            set
            {
                shortName = value;
            }
        }

        public Color BackgroundStartColor
        {
            get
            {
                return this.startColor;
            }
            set
            {
                this.startColor = value;
            }
        }

        public Color BackgroundEndColor
        {
            get
            {
                return this.endColor;
            }
            set
            {
                this.endColor = value;
            }
        }

        /// <summary>
        /// Has the panel completed?
        /// </summary>
        public virtual bool isCompleted
        {
            get
            {
                return completed;
            }
            set
            {
                bool old = this.completed;
                completed = value;
                //If the completed status of this panel changes, there may be other ramifications
                //for the panel
                if (value != old)
                {
                    FirePanelStateChanged("isCompleted");
                }
            }
        }

        /// <summary>
        /// Is the panel requred?
        /// </summary>
        public virtual bool isRequired
        {
            get
            {
                // Every panel counts as required unless a subclass overrides this.
                return true;
            }
        }

        public virtual bool isVisited
        {
            get
            {
                return visited;
            }
            set
            {
                visited = value;
            }
        }

        /// <summary>
        /// Is the panel active?
        /// </summary>
        public virtual bool isActive
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        protected virtual void FirePanelStateChanged(string state)
        {
            // The name gets a prefix: "isCompleted" becomes "WizardPanel.isCompleted".
            PanelStateChangeEventArgs args = new PanelStateChangeEventArgs(String.Format("WizardPanel.{0}", state));
            OnStateChanged(args);
        }

        protected virtual void OnStateChanged(PanelStateChangeEventArgs e)
        {
            // With no subscribers the event is null. Handlers run synchronously, in the order they
            // were added.
            if (null != stateChangeHandler) stateChangeHandler(this, e);
        }

    }
}
