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
			Icon image = IconFor(icon);
			if (image != null)
			{
				PictureBox picture = new PictureBox();
				picture.Image = image.ToBitmap();
				picture.SetBounds(label.Left, label.Top, 32, 32);
				Controls.Add(picture);
				label.Left += 40;
				label.Width -= 40;
			}

			DialogResult[] results = ResultsFor(buttons);
			string[] keys = new string[results.Length];
			for (int i = 0; i < results.Length; i++)
				keys[i] = "Generic." + results[i];
			Button[] controls = layout.Buttons(keys);
			for (int i = 0; i < results.Length; i++)
				controls[i].DialogResult = results[i];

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

		private static DialogResult[] ResultsFor(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel:
					return new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
				case MessageBoxButtons.AbortRetryIgnore:
					return new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				case MessageBoxButtons.YesNoCancel:
					return new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				case MessageBoxButtons.YesNo:
					return new DialogResult[] { DialogResult.Yes, DialogResult.No };
				case MessageBoxButtons.RetryCancel:
					return new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
				default:
					return new DialogResult[] { DialogResult.OK };
			}
		}

		// MessageBoxIcon's names share values: Asterisk is Information, Exclamation is Warning, and
		// Hand and Stop are Error.
		private static Icon IconFor(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Information:
					return SystemIcons.Information;
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning;
				case MessageBoxIcon.Error:
					return SystemIcons.Error;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				default:
					return null;
			}
		}
	}
}
