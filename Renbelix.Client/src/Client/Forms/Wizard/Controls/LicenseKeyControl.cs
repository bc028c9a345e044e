namespace Renbelix.Client.Forms.Wizard.Controls
{
    using System;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Renbelix.Core;


    /// <summary>
    /// License key control.
    /// </summary>
    public partial class LicenseKeyControl : UserControl
    {
        /// <summary>
        /// Delegate to be called in certain occasions to indicate license change back to parent
        /// </summary>
        public delegate void LicenseKeyValidChangeEventHandler(Object sender);

        public event LicenseKeyValidChangeEventHandler changeEvent;

        private TextBox[] lk_list;
        private Timer LK_bgTimer;

        private bool internalLicenseChange = false;
        /// <summary>
        /// Starts false, matching an empty key, so the first complete key raises changeEvent.
        /// </summary>
        private bool lastValidState = false;
        private bool LK_positionAtStart = false;        // if true, put edit cursor at start instead of end, after field switch
        private bool LK_inSendKeys = false;             // if true, we are currently doing a SendKeys(...)

        #region Constructor

        public LicenseKeyControl()
        {
            InitializeComponent();
            // This array order is the navigation order for arrows, Backspace and auto-advance.
            lk_list = new TextBox[] { licenseText1, licenseText2, licenseText3, licenseText4, licenseText5 };
            TransBK_Init();
        }
        /// <summary>
        /// Initialize object after creation
        /// </summary>
        protected void TransBK_Init()
        {
            LK_bgTimer = new Timer();
            LK_bgTimer.Tick += new EventHandler(TransBK_TimerHandler);
            // One-shot timer: the handler disables it after the first tick, and a Move re-enables
            // it.
            LK_bgTimer.Interval = 10;
            LK_bgTimer.Enabled = true;
        }

        /// <summary>
        /// Timer-Called occasionally after creation, used to wait for parent to finish painting in
        /// </summary>
        /// <param name="sender">Timer</param>
        /// <param name="e">ignored</param>
        protected void TransBK_TimerHandler(object sender, EventArgs e)
        {
            // Repaint over parent
            InvalidateParentRectUnderThisControl();
            LK_bgTimer.Enabled = false;
        }

        // Allow transparent background
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Sets the well-known WS_EX_TRANSPARENT extended style, so the parent paints first
                // and shows through; together with the empty OnPaintBackground this makes the
                // background transparent.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Paint nothing here to get the parent paint shining through.
        }

        /// <summary>
        /// Just forces content beneath the control to be repainted.  This is needed
        /// because we don't want the parent painting itself within the transparent region,
        /// because then the frame-buffer would count on this control for clearance.  All the
        /// parent needs to do to be cleared is paint *around* this control
        /// </summary>
        protected void InvalidateParentRectUnderThisControl()
        {
            if (Parent == null)
            {
                return;
            }

            // Location is in the parent's client coordinates, so this rectangle is exactly the
            // area behind the control; true also invalidates the parent's children there.
            Rectangle r = new Rectangle(Location, Size);
            Parent.Invalidate(r, true);
        }

        private void licensekeycontrol_Moved(object sender, EventArgs e)  
        {
            // After a move, the area now under the control must be repainted by the parent to show
            // through again.
            LK_bgTimer.Enabled = true;
        }
          #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Strips unwanted characters from the field and spreads an overflowing paste
        /// over the following fields
        /// </summary>
        /// <param name="sender">Text field being changed</param>
        /// <param name="e">ignored</param>
        private void licenseText_TextChanged(object sender, System.EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (internalLicenseChange || textBox == null)
            {
                return; // we don't want to trigger ourself again recursively
            }

            // Take out unwanted characters
            textBox.Text = Regex.Replace(textBox.Text, @"[^\w]", "");

            // Possibly an overflow paste
            if (textBox == this.licenseText1 && textBox.Text.Length > 5)
            {
                // Setting Text on the boxes below raises TextChanged again; this flag makes those
                // nested calls return at once, so the spread runs only once.
                internalLicenseChange = true;
                string rest = textBox.Text.Substring(5);
                textBox.Text = textBox.Text.Substring(0, 5);
                licenseText2.Text = rest.Length > 5 ? rest.Substring(0, 5) : rest;
                if (rest.Length > 5)
                {
                    rest = rest.Substring(5);
                    licenseText3.Text = rest.Length > 5 ? rest.Substring(0, 5) : rest;
                    if (rest.Length > 5)
                    {
                        rest = rest.Substring(5);
                        licenseText4.Text = rest.Length > 5 ? rest.Substring(0, 5) : rest;
                        if (rest.Length > 5)
                        {
                            rest = rest.Substring(5);
                            licenseText5.Text = rest.Length > 5 ? rest.Substring(0, 5) : rest;
                            textBox = licenseText5;
                        }
                        else
                        {
                            textBox = licenseText4;
                        }
                    }
                    else
                    {
                        textBox = licenseText3;
                    }
                }
                else
                {
                    textBox = licenseText2;
                }

                // Focusing runs licensetext_Enter; the caret is then forced to the end of the last
                // filled box.
                textBox.Focus();
                textBox.SelectionStart = 5;

                internalLicenseChange = false;
            }
            else if (textBox.Text.Length == 5 && textBox.SelectionStart == 5)
            {
                LK_MoveToNextField(textBox, +1);
            }

            LicenseCheck();
        }

        /// <summary>
        /// Selects the content of the field being entered and positions the caret
        /// </summary>
        /// <param name="sender">The field</param>
        /// <param name="e">ignored</param>
        private void licensetext_Enter(object sender, System.EventArgs e)
        {
            Tracer.FormatIf(Tracer.WIZARD, "licensetext_Enter({0},...)", ((TextBox)sender).Name);

            TextBox thisField = sender as TextBox;

            LK_SelectAllSetCaretToStart(thisField);
        }

        /// <summary>
        /// Licensetext_KeyDown triggers navigation and backspace handling
        /// </summary>
        /// <param name="sender">Control receiving the key</param>
        /// <param name="e">ignored</param>
        private void licensetext_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (LK_inSendKeys)
            {
                return;
            }

            Tracer.FormatIf(Tracer.WIZARD, "licensetext_KeyDown({0},...) key={1}", ((TextBox)sender).Name, ((Keys)e.KeyCode).ToString());

            this.LK_HandleCursorMovement(sender, e);
            if (!e.Handled)
            {
                TextBox thisField = sender as TextBox;

                if (e.KeyCode == Keys.Back && thisField.TextLength == 0)
                {
                    this.LK_MoveToNextField(thisField, -1);
                }
            }
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Call to trigger update of license, e.g. when contents changed
        /// </summary>
        private void LicenseCheck()
        {
            // Raises the event only when validity flips, not on every edit.
            if (this.lastValidState != this.isValid)
            {
                this.lastValidState = this.isValid;
                OnLicenseValidChange();
            }
        }

        /// <summary>
        /// Force a suitable license field to focus by itself, bypassing the default
        /// which is to leave it focused by whatever window currently has windows
        /// focus (this makes sense when the license is valid and we are closing).
        ///
        /// Put cursor at suitable end of field, which is very important if backspace/arrow
        /// motion took this object here, or triggered a motion of the next field.
        /// 
        /// See also http://support.microsoft.com/kb/126862
        /// "Setting the Input Cursor in a Visual Basic Edit Control"
        /// </summary>
        /// <param name="textBox">textbox to select all and move cursor to end of in</param>
        private void LK_SelectAllSetCaretToStart(TextBox textBox)
        {
            Tracer.FormatIf(Tracer.WIZARD, "LK_SelectAllSetCaretToStart({0},...)", textBox.Name);

            // Focus the control; order appears to be important!
            textBox.Focus();
            // "+" is Shift in SendKeys syntax. From caret 5, Shift+Home selects the whole box and
            // leaves the caret at 0; from caret 0, Shift+End selects it and leaves the caret at
            // the end.
            string sendKeysString = LK_positionAtStart ? "+{HOME}" : "+{END}";

            // Tell the control to internally deselect the contents (so it won't be highlighted blue)
            textBox.SelectionStart = LK_positionAtStart ? 5 : 0;

            Tracer.FormatIf(Tracer.WIZARD, "... Calling SendKeys({0})", sendKeysString);

            // Keystrokes produced by SendKeys.Send reach licensetext_KeyDown; while this flag is
            // set they are not treated as navigation.
            LK_inSendKeys = true;

            SendKeys.Send(sendKeysString);

            LK_inSendKeys = false;
            Tracer.TraceIf(Tracer.WIZARD, "... Back from SendKeys(...)");
        }

        /// <summary>
        /// Move cursor around within field and check for navigation between fields.
        /// Navigation occurs when moving right past the end of a field, or left past the
        /// start of a field, according to the current cursor position
        /// (this helps nicely when going up or down single steps character by character in
        /// normal course, and moving right or left triggers navigation).
        /// 
        /// Navigation occurs when moving right past the end of a field, or left
        /// past the start of a field, according to the current cursor position.
        /// </summary>
        /// <param name="sender">The field</param>
        /// <param name="e">The keypress</param>
        private void LK_HandleCursorMovement(object sender, KeyEventArgs e)
        {
            Tracer.FormatIf(Tracer.WIZARD, "LK_HandleCursorMovement({0},...)", ((TextBox)sender).Name);
            TextBox thisField = sender as TextBox;

            int delta = 0;
            if (e.KeyCode == Keys.Right)
            {
                delta = 1;
            }
            else if (e.KeyCode == Keys.Left)
            {
                delta = -1;
            }
            else
            {
                return;     // not a navigation
            }

            if (delta > 0 && thisField.SelectionStart < thisField.TextLength)
            {
                return;     // not at the end of the field yet
            }

            if (delta < 0)
            {
                // With a selection present, such as the full selection made on Enter, Left first
                // collapses it instead of leaving the box.
                if (thisField.SelectionStart > 0 || thisField.SelectionLength > 0)
                {
                    return;     // not at the start of the field yet
                }
            }

            LK_MoveToNextField(thisField, delta);

            // Marks the arrow as consumed, so KeyDown skips its Backspace check for this key.
            e.Handled = true;
        }

        /// <summary>
        /// Given a valid license field and an increment-delta (typically +/- 1) go to the right
        /// field, and position the caret according to the increment.
        /// </summary>
        /// <param name="curField">Current field</param>
        /// <param name="delta">Increment (typically 1 or -1)</param>
        private void LK_MoveToNextField(TextBox curField, int delta)
        {
            Tracer.FormatIf(Tracer.WIZARD, "LK_MoveToNextField({0},{1})", curField.Name, delta);

            int ix = Array.IndexOf(lk_list, curField);
            if (ix != -1)
            {
                ix += delta;        // next field index
                // Clamping keeps Left in the first box and Right in the last box on that box,
                // which is then refocused.
                if (ix < 0)
                {
                    ix = 0;
                }
                else if (ix >= lk_list.Length)
                {
                    ix = lk_list.Length-1;
                }

                // A forward move (Right, or a fifth character typed) puts the caret at the start
                // of the next box. A backward move (Left, or Backspace in an empty box) puts it at
                // the end of the previous one.
                LK_positionAtStart = delta > 0;
                Tracer.FormatIf(Tracer.WIZARD, "Before Focus() -   Delta = {0}, LK_positionAtStart={1}", delta, LK_positionAtStart);
                lk_list[ix].Focus();
            }
        }

        /// <summary>
        /// Raises changeEvent to tell the parent that the validity of the license changed.
        /// </summary>
        protected virtual void OnLicenseValidChange()
        {
            if (changeEvent != null)
            {
                changeEvent(this);
            }
        }

        private string ExtractChunk(string str, int chunk)
        {
            // Chunks are numbered from 1. For a 12-character string, chunk 3 starts at 10 and
            // returns 2 characters, and chunk 4 returns "".
            int start = (chunk-1) * 5;
            if (str.Length <= start)
            {
                return "";
            }
            return str.Substring(start, Math.Min(5, str.Length - start));
        }
        #endregion

        #region Public properties

        public bool isValid
        {
            get
            {
                // Validity is length only: 25 characters after non-word characters are stripped.
                // The content itself is not checked.
                return this.License.Length == 25;
            }
        }

        public string License
        {
            get
            {
                return
                  licenseText1.Text +
                  licenseText2.Text +
                  licenseText3.Text +
                  licenseText4.Text +
                  licenseText5.Text;
            }

            set
            {
                // Each assignment raises TextChanged, so stripping and the validity check run per
                // box. A null value throws in ExtractChunk.
                this.licenseText1.Text = ExtractChunk(value, 1);
                this.licenseText2.Text = ExtractChunk(value, 2);
                this.licenseText3.Text = ExtractChunk(value, 3);
                this.licenseText4.Text = ExtractChunk(value, 4);
                this.licenseText5.Text = ExtractChunk(value, 5);
            }

        }

        public Control InitialFocusControl
        {
            get { return this.licenseText1; }
        }

        #endregion
    }
}
