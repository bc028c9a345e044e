using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace Renbelix.Controls
{
	/// <summary>
	/// A tray icon that can cycle through animationIcons while work goes on, and pops up a bar
	/// manager's menu item on a right click. WinForms' NotifyIcon is sealed, so it is held here.
	/// </summary>
	public class NotifyIconEx : Component
	{
		/// <summary>
		/// The frames AnimateStart plays, in order, over and over.
		/// </summary>
		public ArrayList animationIcons = new ArrayList();

		private readonly NotifyIcon notifyIcon = new NotifyIcon();
		private readonly Timer animationTimer = new Timer();
		private PopupItem contextMenu = null;
		private int frame = 0;

		public NotifyIconEx()
		{
			animationTimer.Interval = 200;
			animationTimer.Tick += new EventHandler(animationTimer_Tick);
			notifyIcon.MouseUp += new MouseEventHandler(notifyIcon_MouseUp);
		}

		public event EventHandler DoubleClick
		{
			add { notifyIcon.DoubleClick += value; }
			remove { notifyIcon.DoubleClick -= value; }
		}

		public bool Visible
		{
			get { return notifyIcon.Visible; }
			set { notifyIcon.Visible = value; }
		}

		public Icon Icon
		{
			get { return notifyIcon.Icon; }
			set { notifyIcon.Icon = value; }
		}

		public string Text
		{
			get { return notifyIcon.Text; }
			set { notifyIcon.Text = value; }
		}

		/// <summary>
		/// The item whose sub-items pop up as the icon's menu.
		/// </summary>
		public PopupItem ContextMenu
		{
			get { return contextMenu; }
			set { contextMenu = value; }
		}

		public bool IsAnimating
		{
			get { return animationTimer.Enabled; }
		}

		/// <summary>
		/// Starts cycling the frames, with text as the tip meanwhile.
		/// </summary>
		public void AnimateStart(string text)
		{
			Text = text;
			if (animationIcons.Count > 0 && !animationTimer.Enabled)
			{
				frame = 0;
				animationTimer.Start();
			}
		}

		/// <summary>
		/// Stops the animation and shows icon.
		/// </summary>
		public void AnimateStop(Icon icon)
		{
			animationTimer.Stop();
			Icon = icon;
		}

		private void animationTimer_Tick(object sender, EventArgs e)
		{
			Icon = (Icon) animationIcons[frame];
			frame = (frame + 1) % animationIcons.Count;
		}

		private void notifyIcon_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && contextMenu != null)
				contextMenu.PopupMenu(Control.MousePosition);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				animationTimer.Dispose();
				notifyIcon.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
