/*
 * Wizard panel that lets the user choose whether a shared folder is created, keeping that choice
 * in configNode.EasySharingFolderCreateFlag. The base Load handler calls LoadFormValues, which
 * copies the flag into the two radio buttons, and CommitFormValues writes the create option's
 * state back. Both read configNode, which the base Init sets, so Init must run before the panel
 * loads or commits. Entering the panel marks it complete, so the user can always move past it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Protocol;

namespace Renbelix.Client.Forms.Wizard.Panels
{
    public class EasySharingPanel : BaseWizardPanel
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton createSharedFolderOpt;
        private System.Windows.Forms.RadioButton noCreateSharedFolderOpt;
        private bool createFolder;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public EasySharingPanel()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Set before Init, because the base Init reads WantMoreInfoButton to decide whether to
            // load the more-info caption and text.
            wantMoreInfoButton = true;
            SetPanelImage("backup_48_{0}.png");
            createFolder = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override bool OnNavigateEnter()
        {
            // always return complete
            bool baseret = base.OnNavigateEnter();
            // The setter raises a state-change event only when the value changes, so later entries
            // after the first raise none.
            isCompleted = true;
            return baseret;
        }

        public override void CommitFormValues()
        {
            configNode.EasySharingFolderCreateFlag = createSharedFolderOpt.Checked;
            base.CommitFormValues();
        }


        public override void LoadFormValues()
        {
            createSharedFolderOpt.Checked = configNode.EasySharingFolderCreateFlag;
            // Both buttons are set so the designer default, where the create option is checked,
            // never outlasts a false flag.
            noCreateSharedFolderOpt.Checked = !configNode.EasySharingFolderCreateFlag;
            //set which control should get focus (if the client calls this)
            preferredFocusControl = configNode.EasySharingFolderCreateFlag ? createSharedFolderOpt : noCreateSharedFolderOpt;
            base.LoadFormValues();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasySharingPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.createSharedFolderOpt = new System.Windows.Forms.RadioButton();
            this.noCreateSharedFolderOpt = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            //
            // createSharedFolderOpt
            //
            resources.ApplyResources(this.createSharedFolderOpt, "createSharedFolderOpt");
            this.createSharedFolderOpt.BackColor = System.Drawing.Color.Transparent;
            this.createSharedFolderOpt.Checked = true;
            this.createSharedFolderOpt.Name = "createSharedFolderOpt";
            this.createSharedFolderOpt.TabStop = true;
            this.createSharedFolderOpt.CheckedChanged += new System.EventHandler(this.createSharedFolder_CheckChanged);
            //
            // noCreateSharedFolderOpt
            //
            resources.ApplyResources(this.noCreateSharedFolderOpt, "noCreateSharedFolderOpt");
            this.noCreateSharedFolderOpt.BackColor = System.Drawing.Color.Transparent;
            this.noCreateSharedFolderOpt.Name = "noCreateSharedFolderOpt";
            //
            // EasySharingPanel
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.noCreateSharedFolderOpt);
            this.Controls.Add(this.createSharedFolderOpt);
            this.Controls.Add(this.label1);
            this.Name = "EasySharingPanel";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.createSharedFolderOpt, 0);
            this.Controls.SetChildIndex(this.noCreateSharedFolderOpt, 0);
            this.ResumeLayout(false);

        }
        #endregion

        private void createSharedFolder_CheckChanged(object sender, EventArgs e)
        {
            createFolder = ((RadioButton)sender).Checked;
        }
    }
}
