using System;
using System.Drawing;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// The product's name and copyright, and a row of caption and value for each of the client
	/// version, the appliance's name, ID, software and hardware versions, and the .NET version. The
	/// main window fills in every text.
	/// </summary>
	public class AboutDlg : BaseForm
	{
		private Label copyrightLabel;
		/// <summary>
		/// captions[i] and values[i] form row i; the constructor fills values using the length of
		/// captions, so the two arrays must stay the same size.
		/// </summary>
		private Label[] captions = new Label[6];
		private Label[] values = new Label[6];

		public AboutDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("AboutDlg.Title"));
			Label product = layout.Label(Resources.GetString("Global.ProductName"), 2);
			product.Font = new Font(product.Font.FontFamily, product.Font.Size * 1.5f, FontStyle.Bold);
			copyrightLabel = layout.Label(string.Empty, 2);
			for (int i = 0; i < captions.Length; i++)
			{
				captions[i] = layout.Label(string.Empty, 1);
				values[i] = new Label();
				// The value label is added to Controls directly, not through the layout, so it
				// does not push the next row down. It sits on the caption's row at 180 px to the
				// right, 360 - 180 = 180 px wide, and the caption is cut to 176 px to leave a 4 px
				// gap.
				values[i].SetBounds(captions[i].Left + 180, captions[i].Top, DialogLayout.Width - 180, captions[i].Height);
				Controls.Add(values[i]);
				captions[i].Width = 176;
			}
			// Buttons must be the last layout call, because it sizes the form from the height the
			// rows above have used.
			layout.Buttons("Generic.OK")[0].DialogResult = DialogResult.OK;
		}

		public string RenbelixCopyrightText
		{
			get { return copyrightLabel.Text; }
			set { copyrightLabel.Text = value; }
		}

		/// <summary>
		/// Each Label and Text pair sets the caption or the value of one row, by its index.
		/// </summary>
		public string RenbelixClientVersionLabel { get { return captions[0].Text; } set { captions[0].Text = value; } }
		public string RenbelixClientVersionText { get { return values[0].Text; } set { values[0].Text = value; } }
		public string RenbelixServerNameLabel { get { return captions[1].Text; } set { captions[1].Text = value; } }
		public string RenbelixServerNameText { get { return values[1].Text; } set { values[1].Text = value; } }
		public string RenbelixServerIDLabel { get { return captions[2].Text; } set { captions[2].Text = value; } }
		public string RenbelixServerIDText { get { return values[2].Text; } set { values[2].Text = value; } }
		public string RenbelixServerSWVersionLabel { get { return captions[3].Text; } set { captions[3].Text = value; } }
		public string RenbelixServerSWVersionText { get { return values[3].Text; } set { values[3].Text = value; } }
		public string RenbelixServerHWVersionLabel { get { return captions[4].Text; } set { captions[4].Text = value; } }
		public string RenbelixServerHWVersionText { get { return values[4].Text; } set { values[4].Text = value; } }
		public string DotNETVersionLabel { get { return captions[5].Text; } set { captions[5].Text = value; } }
		public string DotNETVersionText { get { return values[5].Text; } set { values[5].Text = value; } }
	}
}
