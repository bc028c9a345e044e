// Stand-in for DevComponents.DotNetBar's Balloon, BalloonTip and CustomPaintEventHandler: a
// balloon is a borderless top-most form with a caption line and a close box that closes itself
// after AutoCloseTimeOut seconds; a balloon tip shows one, with a caption and a text, for a control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public delegate void CustomPaintEventHandler(object sender, CustomPaintEventArgs e);

	public class CustomPaintEventArgs : EventArgs
	{
		public readonly Graphics Graphics;
		public readonly Rectangle ClipRectangle;

		public CustomPaintEventArgs(Graphics graphics, Rectangle clipRectangle)
		{
			Graphics = graphics;
			ClipRectangle = clipRectangle;
		}
	}

	public class Balloon : Form
	{
		private const int CaptionHeight = 20;
		private readonly Timer closeTimer = new Timer();
		private string captionText = "";
		private Image captionImage;

		public Balloon()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.Manual;
			BackColor2 = Color.White;
			CaptionColor = SystemColors.ControlText;
			CaptionFont = new Font(Font, FontStyle.Bold);
			SetStyle(ControlStyles.ResizeRedraw, true);
			closeTimer.Tick += new EventHandler(closeTimer_Tick);
		}

		/// <summary>
		/// Raised when the user clicks the close box, before the balloon closes.
		/// </summary>
		public event EventHandler CloseButtonClick;

		/// <summary>
		/// Raised to paint the background; without a handler a gradient from BackColor to
		/// BackColor2 is painted.
		/// </summary>
		public event CustomPaintEventHandler PaintBackground;

		public Color BackColor2 { get; set; }

		public Color CaptionColor { get; set; }

		public Font CaptionFont { get; set; }

		public Image CaptionImage
		{
			get { return captionImage; }
			set { captionImage = value; Invalidate(); }
		}

		public string CaptionText
		{
			get { return captionText; }
			set { captionText = value; Invalidate(); }
		}

		public eBallonStyle Style { get; set; }

		public int TipOffset { get; set; }

		/// <summary>
		/// Seconds the balloon stays once shown; 0 keeps it until it is closed.
		/// </summary>
		public int AutoCloseTimeOut { get; set; }

		private Rectangle CloseBox
		{
			get { return new Rectangle(ClientSize.Width - CaptionHeight, 0, CaptionHeight, CaptionHeight); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (PaintBackground != null)
			{
				PaintBackground(this, new CustomPaintEventArgs(e.Graphics, e.ClipRectangle));
				return;
			}
			if (ClientRectangle.IsEmpty)
				return;
			using (Brush brush = new LinearGradientBrush(ClientRectangle, BackColor, BackColor2, LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(brush, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int x = 4;
			if (captionImage != null)
			{
				e.Graphics.DrawImage(captionImage, x, (CaptionHeight - captionImage.Height) / 2);
				x += captionImage.Width + 4;
			}
			TextRenderer.DrawText(e.Graphics, captionText, CaptionFont,
				new Rectangle(x, 0, CloseBox.Left - x, CaptionHeight), CaptionColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			TextRenderer.DrawText(e.Graphics, "x", CaptionFont, CloseBox, CaptionColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (CloseBox.Contains(e.Location))
			{
				if (CloseButtonClick != null)
					CloseButtonClick(this, EventArgs.Empty);
				Close();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			closeTimer.Stop();
			if (Visible && AutoCloseTimeOut > 0)
			{
				closeTimer.Interval = AutoCloseTimeOut * 1000;
				closeTimer.Start();
			}
		}

		private void closeTimer_Tick(object sender, EventArgs e)
		{
			closeTimer.Stop();
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				closeTimer.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Shows a balloon under a control that has a caption or text set: when the mouse rests on it
	/// for InitialDelay milliseconds, or when ShowBalloon is called. Nothing is shown while
	/// disabled.
	/// </summary>
	public class BalloonTip : Component
	{
		private readonly Hashtable captions = new Hashtable();
		private readonly Hashtable texts = new Hashtable();
		private readonly Timer delayTimer = new Timer();
		private Control pending;
		private Balloon balloon;

		public BalloonTip()
		{
			Enabled = true;
			AutoClose = true;
			InitialDelay = 500;
			delayTimer.Tick += new EventHandler(delayTimer_Tick);
		}

		public bool Enabled { get; set; }

		/// <summary>
		/// Closes the balloon when the mouse leaves the control.
		/// </summary>
		public bool AutoClose { get; set; }

		public int InitialDelay { get; set; }

		/// <summary>
		/// Seconds a balloon stays; 0 keeps it until it is closed.
		/// </summary>
		public int AutoCloseTimeOut { get; set; }

		public Icon CaptionIcon { get; set; }

		public void SetBalloonCaption(Control control, string caption)
		{
			Watch(control);
			captions[control] = caption;
		}

		public void SetBalloonText(Control control, string text)
		{
			Watch(control);
			texts[control] = text;
		}

		public void ShowBalloon(Control control)
		{
			if (!Enabled)
				return;
			CloseBalloon();
			balloon = new Balloon();
			balloon.CaptionText = captions[control] as string;
			if (CaptionIcon != null)
				balloon.CaptionImage = CaptionIcon.ToBitmap();
			balloon.AutoCloseTimeOut = AutoCloseTimeOut;
			Label text = new Label();
			text.Text = texts[control] as string;
			text.BackColor = Color.Transparent;
			text.Dock = DockStyle.Fill;
			balloon.Padding = new Padding(4, 22, 4, 4);
			balloon.Controls.Add(text);
			balloon.Size = new Size(260, 100);
			balloon.Location = control.PointToScreen(new Point(0, control.Height));
			balloon.Show();
		}

		public void CloseBalloon()
		{
			if (balloon != null && !balloon.IsDisposed)
				balloon.Close();
			balloon = null;
		}

		private void Watch(Control control)
		{
			if (captions.ContainsKey(control) || texts.ContainsKey(control))
				return;
			control.MouseEnter += new EventHandler(control_MouseEnter);
			control.MouseLeave += new EventHandler(control_MouseLeave);
		}

		private void control_MouseEnter(object sender, EventArgs e)
		{
			pending = (Control)sender;
			delayTimer.Interval = Math.Max(1, InitialDelay);
			delayTimer.Start();
		}

		private void control_MouseLeave(object sender, EventArgs e)
		{
			delayTimer.Stop();
			pending = null;
			if (AutoClose)
				CloseBalloon();
		}

		private void delayTimer_Tick(object sender, EventArgs e)
		{
			delayTimer.Stop();
			if (pending != null)
				ShowBalloon(pending);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				delayTimer.Dispose();
				CloseBalloon();
			}
			base.Dispose(disposing);
		}
	}
}
