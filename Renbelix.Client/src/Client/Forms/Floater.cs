using System;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Client.View;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// A small window on the desktop that shows the appliance's status (a RenbelixStatus) when it
	/// is not docked in the main window. Closing it hides it; the status's dock box asks, through
	/// ChangeDock, to dock it back.
	/// </summary>
	public class Floater : BaseForm
	{
		private RenbelixStatus status;

		public event EventHandler ChangeDock;

		public Floater()
		{
			this.status = new RenbelixStatus();
			this.SuspendLayout();
			this.status.Dock = DockStyle.Fill;
			this.status.DockDesktop = true;
			this.status.ChangeDock += new EventHandler(this.status_ChangeDock);
			this.status.ChangeTitle += new EventHandler(this.status_ChangeTitle);
			this.ClientSize = this.status.Size;
			this.Controls.Add(this.status);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.HideDontClose = true;
			this.Name = "Floater";
			this.ShowInTaskbar = false;
			this.Text = "Renbelix";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		public void Attach(RootNode root)
		{
			this.status.Attach(root);
			this.status.UpdateStatus();
		}

		private void status_ChangeDock(object sender, EventArgs e)
		{
			if (ChangeDock != null)
				ChangeDock(this, EventArgs.Empty);
		}

		private void status_ChangeTitle(object sender, EventArgs e)
		{
			this.Text = this.status.Title;
		}
	}
}
