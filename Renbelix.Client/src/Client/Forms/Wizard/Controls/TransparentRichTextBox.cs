using System.Windows.Forms;

namespace Renbelix.Client.Forms.Wizard.Controls
{
	/// <summary>
	/// Subclassing RichTextBox allows us to add transparency, which means that underlying
	/// parents will be drawn, showing through unmodified areas of RichTextBox.
	/// </summary>
	public class TransparentRichTextBox : RichTextBox
	{
		public TransparentRichTextBox() {
			// read-only
			this.ReadOnly = (true);

			// no border, no detectUrls, let the Parent background show through:
			this.BorderStyle = (BorderStyle.None);
			this.DetectUrls = (false);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				// 0x20 is WS_EX_TRANSPARENT, which paints the parent first so it shows through any
				// area the box leaves unpainted.
				cp.ExStyle |= 0x20; // TransparentRichtextBox
				return cp;
			}
		}
	}
}
