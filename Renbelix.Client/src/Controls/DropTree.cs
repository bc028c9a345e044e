/*
 * A dropdown-style user control: a rounded, hand-cursor label with an optional icon that, on mouse
 * down, toggles a borderless top-most popup form holding a TreeView placed just under the label.
 * In the popup, the selection follows the pointer. A click hides the popup, copies the node into
 * SelectedNode (label text and icon) and raises SelectionMade with the node as sender. Root nodes
 * and a selection supplied before the popup first loads wait in preLoad and preSelect; the popup's
 * Load handler moves them into the tree and sets loaded, which decides which store RootNodes and
 * SelectedNode use. Handlers attached on first mouse down hide the popup when the parent form
 * moves or changes visibility, or the tree loses focus away from the control.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using Renbelix.Res;

namespace Renbelix.Controls
{
	public class DropTree : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Backing delegate for SelectionMade; OnSelectionMade invokes it with the chosen TreeNode
        /// as sender, not this control.
        /// </summary>
        private EventHandler selectionMade;
        private System.Windows.Forms.TreeView treeView;
        /// <summary>
        /// Popup window that owns treeView; built once in InitializeTreeForm and disposed in
        /// Dispose.
        /// </summary>
        private System.Windows.Forms.Form treeForm;
        private string text;
        private bool isHot;
        private System.Windows.Forms.PictureBox iconBox;
        private System.Windows.Forms.Label label;
        /// <summary>
        /// Padding RecalcLayout leaves between the label and the control's edges.
        /// </summary>
        int borderWidth = 4;

        /// <summary>
        /// Becomes true in treeForm_Load; until then RootNodes and SelectedNode work on preLoad and
        /// preSelect instead of treeView.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Staging list for root nodes added before the popup's first load, and also the lock
        /// object guarding loaded.
        /// </summary>
        ArrayList preLoad = new ArrayList();
        /// <summary>
        /// Selection requested before load; treeForm_Load applies it and then clears it.
        /// </summary>
        TreeNode preSelect = null;
        /// <summary>
        /// Set on the first mouse down so the parent-form and focus handlers are attached at most
        /// once; Dispose checks it before detaching.
        /// </summary>
        bool hooked = false;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DropTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Runs after the designer controls exist; the popup stays hidden until the first mouse
            // down.
            InitializeTreeForm();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Detaches only the parent-form handlers attached in OnMouseDown.
				if (hooked && ParentForm != null)
				{
					ParentForm.Move -= new EventHandler(ParentForm_Move);
					ParentForm.VisibleChanged -= new EventHandler(ParentForm_VisibleChanged);
				}
				if (treeForm != null)
				{
					treeForm.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A zero-width or zero-height rectangle would make the LinearGradientBrush constructor
            // throw, so painting is skipped when the control is collapsed.
            if (ClientRectangle.Height > 0 && ClientRectangle.Width > 0)
            {
                LinearGradientBrush lgb = new LinearGradientBrush (ClientRectangle, Resources.BackgroundStartColor,
                    Resources.BackgroundStartColor, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle (lgb, ClientRectangle);

                Tree.BackColor = Resources.BackgroundEndColor;
            }
        }
		#region CUSTOM CODE
        #region CUSTOM EVENTS
        #region SELECTIONMADE

        public event EventHandler SelectionMade
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { selectionMade += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { selectionMade -= value; }
        }

        /// <summary>
        /// Handlers receive the node as sender and must cast it; it can be null when the tree has
        /// no selection.
        /// </summary>
        protected void OnSelectionMade(TreeNode selection)
        {
            if (selectionMade != null)
                selectionMade(selection, EventArgs.Empty);
        }

        #endregion

        #endregion

        #region PROPERTIES

        public ImageList ImageList
        {
            get { return treeView.ImageList; }
            set
            {
                treeView.ImageList = value;
            }
        }

        /// <summary>
        /// Nodes added straight to this tree before the popup's first load are discarded, because
        /// treeForm_Load clears Tree.Nodes first.
        /// </summary>
        public TreeView Tree { get { return treeView; } }

        [Description("Text that appears in the label")]
        [Category("Appearance")]
        public string LabelText
        {
            get { return text; }
            set
            {
                text = value;
                // The text is drawn by label_Paint rather than stored in label.Text, so only a
                // repaint is needed.
                label.Invalidate ();
            }
        }

        [Description("Border width between label and control edges.")]
        [Category("Appearance")]
        public int Border
        {
            get { return borderWidth; }
            set
            {
                borderWidth = value;
                // Example: Border 4, icon 52 wide, control 316x52 gives a label at (56, 4) sized
                // 256x44.
                RecalcLayout ();
            }
        }

        [Description("True to show the icon.")]
        [Category("Appearance")]
        public bool ShowIcon
        {
            get { return iconBox.Visible; }
            set
            {
                iconBox.Visible = value;
                RecalcLayout ();
            }
        }

        /// <summary>
        /// True while the pointer is over the label; label_Paint then fills the dark rounded
        /// outline.
        /// </summary>
        [Browsable (false)]
        bool Hot
        {
            get { return isHot; }
            set
            {
                if (isHot != value)
                {
                    isHot = value;
                                        
                    label.Invalidate ();
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Shared by the label and icon MouseDown events; each press toggles the popup.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!hooked)
            {
                // Marked even when ParentForm is null, so attaching is tried only on the first
                // press.
                hooked = true;

                if (ParentForm != null)
                {
                    ParentForm.Move += new EventHandler(ParentForm_Move);
                    ParentForm.VisibleChanged += new EventHandler(ParentForm_VisibleChanged);
                    treeView.LostFocus += new EventHandler(treeView_LostFocus);
                }
            }
            
            if (treeForm.Visible)
            {
                treeForm.Hide ();
            }
            else
            {
                treeView.BackColor = Resources.BackgroundEndColor;

                // Places the popup 7 px inside the label's left edge and overlapping its bottom by
                // 1 px; width is the label's minus 14 (7 per side), height fixed at 140.
                treeForm.Location = PointToScreen (new Point(label.Location.X + 7, label.Bottom - 1));
                treeForm.Size = new Size (label.Width - 14, 140);
                // The first Show raises the popup's Load event, which moves staged nodes into the
                // tree.
                treeForm.Show ();
            }
        }

        private void ParentForm_Move(object sender, EventArgs args)
        {
            treeForm.Hide ();
        }

        private void ParentForm_VisibleChanged(object sender, EventArgs e)
        {
            treeForm.Hide ();
        }

        private void treeView_LostFocus(object sender, EventArgs e)
        {
            // When the cursor is over this control, the popup is left visible so OnMouseDown can
            // toggle it; hiding here would make that press reopen it.
            if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                treeForm.Hide ();
            }
        }

        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
            // Uses the pointer's y with a fixed x of 5, so the selection tracks the pointer row by
            // row while hovering.
            TreeNode tn = treeView.GetNodeAt (5, e.Y);
            if (tn != null)
                treeView.SelectedNode = tn;
        }

        private void treeView_Click(object sender, EventArgs e)
        {
            treeForm.Hide ();
            // Goes through the SelectedNode setter so label text and icon update; loaded is
            // already true because the popup has been shown.
            SelectedNode = treeView.SelectedNode;

            OnSelectionMade (treeView.SelectedNode);
        }

        /// <summary>
        /// Handles the popup's Load event, raised when treeForm is first shown.
        /// </summary>
        private void treeForm_Load(object sender, EventArgs e)
        {
            // Same lock as the SelectedNode and RootNodes getters, so they never see preLoad
            // half-moved.
            lock (preLoad)
            {
                Tree.Nodes.Clear ();
                // Every staged item must be a TreeNode; ToArray with typeof(TreeNode) throws
                // InvalidCastException otherwise.
                Tree.Nodes.AddRange ((TreeNode[])preLoad.ToArray (typeof(TreeNode)));
                preLoad.Clear ();
                Tree.ExpandAll ();

                loaded = true;
            }

            // Runs after loaded is true, so the setter selects in treeView directly; a null
            // preSelect clears the label and icon.
            SelectedNode = preSelect;
            preSelect = null;
        }

        #region DESIGNER INITIALIZATION
        private void InitializeTreeForm()
        {
            treeForm = new Form ();
            treeView = new TreeView();

            treeForm.SuspendLayout();

            treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            // Keeps the hover highlight visible while the popup does not have focus.
            treeView.HideSelection = false;
            treeView.ImageIndex = -1;
            treeView.Name = "treeView";
            treeView.SelectedImageIndex = -1;
            treeView.ShowLines = false;
            treeView.ShowPlusMinus = false;
            treeView.ShowRootLines = false;
            treeView.Size = new System.Drawing.Size(292, 266);
            treeView.TabIndex = 1;
            treeView.BackColor = System.Drawing.SystemColors.Control;
			treeView.Click += new EventHandler(treeView_Click);
            treeView.MouseMove += new MouseEventHandler(treeView_MouseMove);

            treeForm.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            treeForm.ClientSize = new System.Drawing.Size(292, 266);
            treeForm.ControlBox = false;
            treeForm.Controls.AddRange(new Control[] { treeView });
            treeForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            treeForm.MaximizeBox = false;
            treeForm.MinimizeBox = false;
            treeForm.Name = "TreeForm";
            treeForm.ShowInTaskbar = false;
            // Manual start position makes Show honour the Location set in OnMouseDown.
            treeForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            treeForm.TopMost = true;
            treeForm.Load += new EventHandler (treeForm_Load);

            treeForm.ResumeLayout(false);
        }

        private void InitializeComponent()
        {
            this.iconBox = new System.Windows.Forms.PictureBox();
            this.label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // iconBox
            // 
            this.iconBox.BackColor = System.Drawing.Color.Transparent;
            this.iconBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconBox.Location = new System.Drawing.Point(0, 0);
            this.iconBox.Name = "iconBox";
            this.iconBox.Size = new System.Drawing.Size(52, 52);
            this.iconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.iconBox.TabIndex = 0;
            this.iconBox.TabStop = false;
            this.iconBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label.BackColor = System.Drawing.Color.Transparent;
            this.label.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label.Location = new System.Drawing.Point(56, 8);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(252, 36);
            this.label.TabIndex = 1;
            this.label.UseMnemonic = false;
            this.label.Paint += new System.Windows.Forms.PaintEventHandler(this.label_Paint);
            this.label.MouseEnter += new System.EventHandler(this.label_MouseEnter);
            this.label.MouseLeave += new System.EventHandler(this.label_MouseLeave);
            this.label.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            // 
            // DropTree
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.label);
            this.Controls.Add(this.iconBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "DropTree";
            this.Size = new System.Drawing.Size(316, 52);
            this.ResumeLayout(false);
        }
        #endregion
        #region GDI DRAWING CODE
        private void label_Paint(object sender, PaintEventArgs e)
        {
            // Draws a dark outline 2 px inside the label (filled when Hot), then a white one
            // offset 1 px to give a bevel; the arrow below repeats this.
            Rectangle clientRect = Rectangle.Inflate (label.ClientRectangle, -2, -2);
            DrawRoundedRect (e.Graphics, Color.FromArgb(100, Color.Black), clientRect, Hot);

            clientRect.Offset (1, 1);
            DrawRoundedRect (e.Graphics, Color.FromArgb(100, Color.White), clientRect, false);

            // Arrow box 21x8, 30 px left of the outline's right edge, vertically centred: label
            // 252x36 gives x 221, y 14.
            clientRect = new Rectangle (clientRect.Right - 30, label.ClientRectangle.Height / 2 - 4, 21, 8);
            DrawArrowThingy (e.Graphics, Color.FromArgb(100, Color.Black), clientRect, true);

            clientRect.Offset (1, 1);
            DrawArrowThingy (e.Graphics, Color.FromArgb(100, Color.White), clientRect, false);

            StringFormat sf = new StringFormat ();
            sf.Trimming = StringTrimming.EllipsisWord;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            // Text is centred vertically from its measured height, and width is label.Width minus
            // 60 to keep clear of the arrow; it is trimmed with an ellipsis rather than wrapped.
            SizeF textSize = e.Graphics.MeasureString (LabelText, label.Font);
            RectangleF textRect = new RectangleF (15f, (float)(label.Height / 2d - textSize.Height / 2d), (float)(label.Width - 60), textSize.Height);
            e.Graphics.DrawString (LabelText, label.Font, 
                new SolidBrush(label.ForeColor), textRect, sf);
        }

        private void DrawRoundedRect (Graphics g, Color color, Rectangle r, bool fill)
        {
            // Radius 15 becomes the bounding-square size of each corner arc in GetRoundedPath.
            GraphicsPath gp = GetRoundedPath (r, 15);
            g.DrawPath (new Pen (new SolidBrush (color)), gp);
            if (fill)
            {
                g.FillPath (new SolidBrush (Color.FromArgb (20, Color.White)), gp);
            }

            gp.Dispose ();
        }

        /// <summary>
        /// Traces clockwise from the lower-left edge; each corner arc sits in a square radius wide,
        /// and GraphicsPath joins consecutive segments, bridging gaps between line and arc ends.
        /// </summary>
        private GraphicsPath GetRoundedPath (Rectangle r, int radius)
        {
            // Round rect path
            GraphicsPath gp = new GraphicsPath ();
            gp.AddLine (r.X, r.Y + r.Height - radius, r.X, r.Y + radius);
            gp.AddArc (r.X, r.Y, radius, radius, 180, 90);
            gp.AddLine (r.X + radius, r.Y, r.X + r.Width - radius, r.Y);
            gp.AddArc (r.X + r.Width - radius, r.Y, radius, radius, 270, 90);
            gp.AddLine (r.X + r.Width, r.Y + radius, r.X + r.Width, r.Y + r.Height - radius);
            gp.AddArc (r.X + r.Width - radius, r.Y + r.Height - radius, radius, radius, 0, 90);
            gp.AddLine (r.X + r.Width - radius, r.Y + r.Height, r.X + radius, r.Y + r.Height);
            gp.AddArc (r.X, r.Y + r.Height - radius, radius, radius, 90, 90);
            gp.CloseFigure ();

            return gp;
        }

        /// <summary>
        /// Builds a six-point chevron: 3 px bevels at both top corners, a notch at top centre and a
        /// point at bottom centre. arrowRatio is the slope of the inner edges; for 21x8 it is
        /// 5/10.5, so the notch sits about 3.6 px below the top.
        /// </summary>
        private void DrawArrowThingy (Graphics g, Color color, Rectangle r, bool fill)
        {
            // Arrow thingy path
            double arrowRatio = ((double)(r.Height - 3)) / (r.Width / 2d);
            PointF[] points = new PointF[] 
			{
				new PointF (r.X, r.Y + 3),
				new PointF (r.X + 3, r.Y),
				new PointF (r.X + r.Width / 2, 
				r.Y + (float)(arrowRatio * ((r.Width / 2d) - 3))),
				new PointF (r.Right - 3, r.Y),
				new PointF (r.Right, r.Y + 3),
				new PointF (r.X + r.Width / 2, r.Bottom)
			};

            g.DrawPolygon (new Pen (new SolidBrush (color)), points);
            if (fill)
            {
                g.FillPolygon (new SolidBrush (Color.FromArgb (40, Color.Black)), points);
            }
        }
        #endregion

        private void RecalcLayout ()
        {
            // A hidden icon gives its width back to the label.
            int iconWidth = iconBox.Visible ? iconBox.Width : 0;
            label.Left = iconWidth + Border;
            label.Top = Border;
            label.Width = Width - 2 * Border - iconWidth;
            label.Height = Height - 2 * Border;
            Invalidate ();
        }
        #endregion

        private void label_MouseEnter(object sender, EventArgs e)
        {
            Hot = true;
        }

        private void label_MouseLeave(object sender, EventArgs e)
        {
            Hot = false;
        }

        #region PROPERTIES

        [Browsable (false)]
        public TreeNode SelectedNode
        {
            get
            {
                // Reads loaded under the lock shared with treeForm_Load.
                lock (preLoad)
                {
                    if (loaded)
                        return treeView.SelectedNode;
                    else
                        return preSelect;
                }
            }
            set
            {
                if (value != null)
                {
                    LabelText = value.Text;
                    // The icon is looked up only when the tree has an ImageList, using the node's
                    // ImageIndex.
                    if (treeView.ImageList != null)
                        iconBox.Image = Resources.ShellImages.GetIcon (value.ImageIndex, true);
                }
                else
                {
                    iconBox.Image = null;
                    LabelText = string.Empty;
                }

                // Before load the node is only remembered; treeForm_Load selects it later.
                if (loaded)
                    treeView.SelectedNode = value;
                else
                    preSelect = value;
            }
        }

        [Browsable (false)]
        public IList RootNodes
        {
            // Until load, callers add to the staging ArrayList, which treeForm_Load copies into
            // the tree; afterwards they get the live node collection.
            get
            {
                lock (preLoad)
                {
                    if (loaded)
                        return Tree.Nodes;
                    else
                        return preLoad as IList;
                }

            }
        }
        #endregion
    }
}
