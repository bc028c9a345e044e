using System;
using System.ComponentModel;
using System.Windows.Forms;

using Renbelix.Core;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Base of the client's forms: gives them the engine, turns the mouse's back and forward
	/// buttons into navigation, and can hide a form instead of closing it.
	/// </summary>
	public class BaseForm : Form
	{
		private const int WM_QUERYENDSESSION = 0x0011;

		private bool hideDontClose = false;

		/// <summary>
		/// Set when Windows is ending the session, so that a form closes for real.
		/// </summary>
		protected bool shuttingDown = false;

		public Engine Engine
		{
			get { return Engine.GetEngine(); }
		}

		/// <summary>
		/// When set, a close by the user hides the form and keeps it alive.
		/// </summary>
		public bool HideDontClose
		{
			get { return hideDontClose; }
			set { hideDontClose = value; }
		}

		public virtual void OnMouseGoBack()
		{
		}

		public virtual void OnMouseGoForward()
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.XButton1)
				OnMouseGoBack();
			else if (e.Button == MouseButtons.XButton2)
				OnMouseGoForward();

			base.OnMouseDown(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Only a close by the user hides; Application.Exit closes the form for real.
			if (hideDontClose && !shuttingDown && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}

			base.OnFormClosing(e);
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_QUERYENDSESSION)
				shuttingDown = true;

			base.WndProc(ref m);
		}
	}
}
