using System;
using System.Drawing;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Lays out the controls of the small dialogs in code: one column, top to bottom, then a row of
	/// buttons at the bottom right, and sizes the form to fit.
	/// </summary>
	internal class DialogLayout
	{
		public const int Width = 360;
		private const int Edge = 12, Gap = 8, LineHeight = 16;

		private Form form;
		private int top = Edge;

		public DialogLayout(Form form, string title)
		{
			this.form = form;
			form.Text = title;
			form.Icon = Resources.GetIcon("Genie.ico");
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = form.MinimizeBox = false;
			form.StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Places the control below the previous one, the width of the dialog and the given height.
		/// </summary>
		public Control Add(Control control, int height)
		{
			control.SetBounds(Edge, top, Width, height);
			form.Controls.Add(control);
			top += height + Gap;
			return control;
		}

		public Label Label(string text, int lines)
		{
			Label label = new Label();
			label.Text = text;
			Add(label, lines * LineHeight);
			return label;
		}

		/// <summary>
		/// A text box under its caption; a password box shows its text as stars.
		/// </summary>
		public TextBox TextBox(string caption, bool password)
		{
			Label(caption, 1);
			TextBox box = new TextBox();
			if (password)
				box.PasswordChar = '*';
			Add(box, 22);
			return box;
		}

		/// <summary>
		/// The red line where a dialog says why it refuses what was entered.
		/// </summary>
		public Label ErrorLabel()
		{
			Label label = Label(string.Empty, 2);
			label.ForeColor = Color.Red;
			return label;
		}

		/// <summary>
		/// Adds one button per string key, right aligned, and fits the form around everything. The
		/// first button is the accept button and the last the cancel button.
		/// </summary>
		public Button[] Buttons(params string[] keys)
		{
			Button[] buttons = new Button[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				buttons[i] = new Button();
				buttons[i].Text = Resources.GetString(keys[i]);
				buttons[i].SetBounds(Edge + Width - (keys.Length - i) * 84 + 4, top, 80, 24);
				form.Controls.Add(buttons[i]);
			}
			form.AcceptButton = buttons[0];
			form.CancelButton = buttons[keys.Length - 1];
			form.ClientSize = new Size(Width + 2 * Edge, top + 24 + Edge);
			return buttons;
		}
	}
}
