using System.Drawing;
using System.Windows.Forms;

namespace Renbelix.Client.Forms.Wizard.Controls {
	/// <summary>
	/// This subclass allows us to disable items in a list
	/// such that the user can't check/uncheck them.
	/// </summary>
	class ExtendedListViewItem : ListViewItem {
		private readonly Color bgColorEnabled  = SystemColors.Window;
		/// <summary>
		/// Disabled items keep the same background; only the text turns gray.
		/// </summary>
		private readonly Color bgColorDisabled = SystemColors.Window;
		private readonly Color fgColorEnabled  = SystemColors.ControlText;
		private readonly Color fgColorDisabled = SystemColors.GrayText;

		private bool _enabled = true;
		public bool Enabled {
			get {
				return _enabled;
			}
			set {
				_enabled = value;
				UpdateColors();
			}
		}

		public ExtendedListViewItem() {}

		public ExtendedListViewItem(string text) : this() {
			Text = text;
			UpdateColors();
		}

		public ExtendedListViewItem(string[] subItems) : base(subItems) {
			UpdateColors();
		}

		private void UpdateColors() {
			BackColor = _enabled ? bgColorEnabled : bgColorDisabled;
			ForeColor = _enabled ? fgColorEnabled : fgColorDisabled;
			// The state image follows the enabled flag: an enabled item keeps its check (0 or 1),
			// a disabled one shows index 3, which reads as checked.
			this.StateImageIndex = Enabled ? (Checked ? 1 : 0) : 3;
		}
	}
}
