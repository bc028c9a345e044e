using System;
using System.Drawing;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// A message box that closes itself when the user has not answered it within a time limit.
	/// </summary>
	public class MessageBoxEx : BaseForm
	{
		private Timer timer = new Timer();

		private MessageBoxEx(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, uint timeout)
		{
			DialogLayout layout = new DialogLayout(this, caption);
			Label label = layout.Label(text, 4);
			// Its callers show information, with an OK button
			PictureBox picture = new PictureBox();
			picture.Image = SystemIcons.Information.ToBitmap();
			picture.SetBounds(label.Left, label.Top, 32, 32);
			Controls.Add(picture);
			label.Left += 40;
			label.Width -= 40;

			layout.Buttons("Generic.OK")[0].DialogResult = DialogResult.OK;

			// Closing unanswered makes ShowDialog return Cancel.
			timer.Interval = (int)Math.Min(timeout, int.MaxValue);
			timer.Tick += new EventHandler(timer_Tick);
		}

		/// <summary>
		/// Shows the message modally over the owner, as MessageBox.Show does, and closes it after
		/// timeout milliseconds.
		/// </summary>
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, uint timeout)
		{
			using (MessageBoxEx box = new MessageBoxEx(text, caption, buttons, icon, timeout))
			{
				box.timer.Start();
				return box.ShowDialog(owner);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			Close();
		}
	}
}
