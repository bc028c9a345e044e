/*
 * Shows problem-file nodes in a grid with display-name and last-error columns, and drives the
 * retry tasks for them. QueryContext reports each task's state from how many nodes are selected
 * and how many children the attached node has. ExecuteCommand runs the matching retry and then
 * refreshes that node. Both go through ProblemFilesNode, so the node passed to Attach must be a
 * ProblemFilesNode. Label text and layout come from the class's resources in InitializeComponent.
 */
using System.Drawing;
using System.Windows.Forms;

using Renbelix.Client.Doc;

namespace Renbelix.Client.View
{
    public class ProblemFilesPanel : GridPanel
    {
        public ProblemFilesPanel() {
            // The designer setup runs before Columns is assigned, so the inherited topPanel and
            // the three labels exist before the grid columns are set.
            InitializeComponent();
            //Set the columns for this view.
            Columns = new string[] { "DisplayName", "LastError" };
        }

        /// <summary>
        /// These three labels are built, filled from resources and added to Controls only in
        /// InitializeComponent; no other method here reads them.
        /// </summary>
        private System.Windows.Forms.Label ProblemFilesDefinitionLabel;
        private System.Windows.Forms.Label ProblemFilesStatusLabel;
        private System.Windows.Forms.Label problemFilesResultsLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region override methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are disposed here, and only when called from Dispose rather
            // than the finalizer.
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
                
            }
            base.Dispose( disposing );
        }

        protected override void OnNodeActivated(ENode node)
        {

        }

        public override void Attach(ENode node)
        {
            base.Attach(node);
        }

        public override void Detach()
        {
            base.Detach();
        }

        public override GridPanel.TaskState QueryContext(string element)
        {
            ENode[] selectedNodes = this.SelectedNodes;
            // For example, zero selected leaves both flags false, one sets only oneSelected, and
            // three sets only multipleSelected.
            int numSelected = selectedNodes.Length;
            // True only for two or more, so the single and multi retry tasks never apply to the
            // same selection.
            bool multipleSelected = numSelected > 1;
            bool oneSelected = numSelected == 1;

            // Interning lets the string switch match on the same instance; a null element goes to
            // the default case.
            switch((element == null) ? null : string.Intern(element)){
                // These two group entries ignore the selection: the welcome task is always
                // reported Selected and the group is always Normal.
                case "welcomeRenbelix":  return GridPanel.TaskState.Selected;
                case "problemFileGroup": return GridPanel.TaskState.Normal;
                // With anything but exactly one node selected, the base class decides the task
                // state.
                case "problemRetry" : if (!oneSelected) return base.QueryContext(element); return GridPanel.TaskState.Normal;
                // For example, with two nodes selected this returns Normal, while with one or none
                // the base class answers.
                case "problemRetrySelected" : if (!multipleSelected) return base.QueryContext(element); return GridPanel.TaskState.Normal;
                // Retry All is disabled when the node has no children, so an empty list offers
                // nothing to retry.
                case "problemRetryAll" : if (ProblemFilesNode.NumChildren > 0) return GridPanel.TaskState.Normal; return GridPanel.TaskState.Disabled;
                // Unknown task names, including null, fall through to the base panel's own rules.
                default: return base.QueryContext(element);
            }
        }

        public override void ExecuteCommand(string command)
        {
            switch((command == null) ? null : string.Intern(command)){
                // Both retry tasks share one path and retry every selected node, whatever count
                // made the task available.
                case "problemRetry" : 
                case "problemRetrySelected" : 
                    
                    ENode[] selectedNodes = this.SelectedNodes;
                    foreach (ENode n in selectedNodes) {
                        // Selected nodes that are not ProblemFileNode are skipped rather than
                        // failing the whole retry.
                        ProblemFileNode problem = n as ProblemFileNode;
                        if (problem != null)
                            problem.Retry();
                    }
                    // The refresh runs once after all retries instead of after each one.
                    ProblemFilesNode.Update();
                    return;
                // No child-count check is made here; the Disabled state from QueryContext is the
                // only guard against an empty list.
                case "problemRetryAll" : ProblemFilesNode.RetryAll(); ProblemFilesNode.Update(); return;
                // Commands this panel does not know, including null, are passed to the base panel
                // unchanged.
                default: base.ExecuteCommand(command); return;
            }
        }
        #endregion

        #region accessors
        /// <summary>
        /// This cast throws InvalidCastException if the attached node is not a ProblemFilesNode;
        /// all retry commands depend on it.
        /// </summary>
        public ProblemFilesNode ProblemFilesNode { get { return (ProblemFilesNode)Node; } }
        #endregion

        #region InitializeComponent
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProblemFilesPanel));
            this.ProblemFilesDefinitionLabel = new System.Windows.Forms.Label();
            this.problemFilesResultsLabel = new System.Windows.Forms.Label();
            this.ProblemFilesStatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
            this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
            // 
            // ProblemFilesDefinitionLabel
            // 
            this.ProblemFilesDefinitionLabel.AccessibleDescription = resources.GetString("ProblemFilesDefinitionLabel.AccessibleDescription");
            this.ProblemFilesDefinitionLabel.AccessibleName = resources.GetString("ProblemFilesDefinitionLabel.AccessibleName");
            this.ProblemFilesDefinitionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ProblemFilesDefinitionLabel.Anchor")));
            this.ProblemFilesDefinitionLabel.AutoSize = ((bool)(resources.GetObject("ProblemFilesDefinitionLabel.AutoSize")));
            this.ProblemFilesDefinitionLabel.BackColor = System.Drawing.Color.Transparent;
            this.ProblemFilesDefinitionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ProblemFilesDefinitionLabel.Dock")));
            this.ProblemFilesDefinitionLabel.Enabled = ((bool)(resources.GetObject("ProblemFilesDefinitionLabel.Enabled")));
            this.ProblemFilesDefinitionLabel.Font = ((System.Drawing.Font)(resources.GetObject("ProblemFilesDefinitionLabel.Font")));
            this.ProblemFilesDefinitionLabel.Image = ((System.Drawing.Image)(resources.GetObject("ProblemFilesDefinitionLabel.Image")));
            this.ProblemFilesDefinitionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ProblemFilesDefinitionLabel.ImageAlign")));
            this.ProblemFilesDefinitionLabel.ImageIndex = ((int)(resources.GetObject("ProblemFilesDefinitionLabel.ImageIndex")));
            this.ProblemFilesDefinitionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ProblemFilesDefinitionLabel.ImeMode")));
            this.ProblemFilesDefinitionLabel.Location = ((System.Drawing.Point)(resources.GetObject("ProblemFilesDefinitionLabel.Location")));
            this.ProblemFilesDefinitionLabel.Name = "ProblemFilesDefinitionLabel";
            this.ProblemFilesDefinitionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ProblemFilesDefinitionLabel.RightToLeft")));
            this.ProblemFilesDefinitionLabel.Size = ((System.Drawing.Size)(resources.GetObject("ProblemFilesDefinitionLabel.Size")));
            this.ProblemFilesDefinitionLabel.TabIndex = ((int)(resources.GetObject("ProblemFilesDefinitionLabel.TabIndex")));
            this.ProblemFilesDefinitionLabel.Text = resources.GetString("ProblemFilesDefinitionLabel.Text");
            this.ProblemFilesDefinitionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ProblemFilesDefinitionLabel.TextAlign")));
            this.ProblemFilesDefinitionLabel.Visible = ((bool)(resources.GetObject("ProblemFilesDefinitionLabel.Visible")));
            // 
            // problemFilesResultsLabel
            // 
            this.problemFilesResultsLabel.AccessibleDescription = resources.GetString("problemFilesResultsLabel.AccessibleDescription");
            this.problemFilesResultsLabel.AccessibleName = resources.GetString("problemFilesResultsLabel.AccessibleName");
            this.problemFilesResultsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("problemFilesResultsLabel.Anchor")));
            this.problemFilesResultsLabel.AutoSize = ((bool)(resources.GetObject("problemFilesResultsLabel.AutoSize")));
            this.problemFilesResultsLabel.BackColor = System.Drawing.Color.Transparent;
            this.problemFilesResultsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("problemFilesResultsLabel.Dock")));
            this.problemFilesResultsLabel.Enabled = ((bool)(resources.GetObject("problemFilesResultsLabel.Enabled")));
            this.problemFilesResultsLabel.Font = ((System.Drawing.Font)(resources.GetObject("problemFilesResultsLabel.Font")));
            this.problemFilesResultsLabel.Image = ((System.Drawing.Image)(resources.GetObject("problemFilesResultsLabel.Image")));
            this.problemFilesResultsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("problemFilesResultsLabel.ImageAlign")));
            this.problemFilesResultsLabel.ImageIndex = ((int)(resources.GetObject("problemFilesResultsLabel.ImageIndex")));
            this.problemFilesResultsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("problemFilesResultsLabel.ImeMode")));
            this.problemFilesResultsLabel.Location = ((System.Drawing.Point)(resources.GetObject("problemFilesResultsLabel.Location")));
            this.problemFilesResultsLabel.Name = "problemFilesResultsLabel";
            this.problemFilesResultsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("problemFilesResultsLabel.RightToLeft")));
            this.problemFilesResultsLabel.Size = ((System.Drawing.Size)(resources.GetObject("problemFilesResultsLabel.Size")));
            this.problemFilesResultsLabel.TabIndex = ((int)(resources.GetObject("problemFilesResultsLabel.TabIndex")));
            this.problemFilesResultsLabel.Text = resources.GetString("problemFilesResultsLabel.Text");
            this.problemFilesResultsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("problemFilesResultsLabel.TextAlign")));
            this.problemFilesResultsLabel.Visible = ((bool)(resources.GetObject("problemFilesResultsLabel.Visible")));
            // 
            // ProblemFilesStatusLabel
            // 
            this.ProblemFilesStatusLabel.AccessibleDescription = resources.GetString("ProblemFilesStatusLabel.AccessibleDescription");
            this.ProblemFilesStatusLabel.AccessibleName = resources.GetString("ProblemFilesStatusLabel.AccessibleName");
            this.ProblemFilesStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ProblemFilesStatusLabel.Anchor")));
            this.ProblemFilesStatusLabel.AutoSize = ((bool)(resources.GetObject("ProblemFilesStatusLabel.AutoSize")));
            this.ProblemFilesStatusLabel.BackColor = System.Drawing.Color.Ivory;
            this.ProblemFilesStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ProblemFilesStatusLabel.Dock")));
            this.ProblemFilesStatusLabel.Enabled = ((bool)(resources.GetObject("ProblemFilesStatusLabel.Enabled")));
            this.ProblemFilesStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("ProblemFilesStatusLabel.Font")));
            this.ProblemFilesStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("ProblemFilesStatusLabel.Image")));
            this.ProblemFilesStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ProblemFilesStatusLabel.ImageAlign")));
            this.ProblemFilesStatusLabel.ImageIndex = ((int)(resources.GetObject("ProblemFilesStatusLabel.ImageIndex")));
            this.ProblemFilesStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ProblemFilesStatusLabel.ImeMode")));
            this.ProblemFilesStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("ProblemFilesStatusLabel.Location")));
            this.ProblemFilesStatusLabel.Name = "ProblemFilesStatusLabel";
            this.ProblemFilesStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ProblemFilesStatusLabel.RightToLeft")));
            this.ProblemFilesStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("ProblemFilesStatusLabel.Size")));
            this.ProblemFilesStatusLabel.TabIndex = ((int)(resources.GetObject("ProblemFilesStatusLabel.TabIndex")));
            this.ProblemFilesStatusLabel.Text = resources.GetString("ProblemFilesStatusLabel.Text");
            this.ProblemFilesStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ProblemFilesStatusLabel.TextAlign")));
            this.ProblemFilesStatusLabel.Visible = ((bool)(resources.GetObject("ProblemFilesStatusLabel.Visible")));
            // 
            // $this
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.ProblemFilesStatusLabel);
            this.Controls.Add(this.problemFilesResultsLabel);
            this.Controls.Add(this.ProblemFilesDefinitionLabel);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "ProblemFilesPanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Title = "Problem Files";
            this.Controls.SetChildIndex(this.topPanel, 0);
            this.Controls.SetChildIndex(this.ProblemFilesDefinitionLabel, 0);
            this.Controls.SetChildIndex(this.problemFilesResultsLabel, 0);
            this.Controls.SetChildIndex(this.ProblemFilesStatusLabel, 0);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
