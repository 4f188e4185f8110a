/*
 * A modal one-line text prompt. The static Show builds an InputBox, calls its ShowDialog and
 * copies Result out alongside the dialog result. ShowDialog does not display the InputBox form
 * itself: it builds a separate plain form with a label, a text box and OK/Cancel buttons, sizes it
 * to fit, places it at the mouse pointer and shows that form. Result is filled only by the OK
 * click, so it stays null after Cancel or closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace Plugin_QuickTrend
{
    public class InputBox : Form
    {
        private string mTitle;
        private string mPrompt;
        private string mDefaultText;
        private string mOKText;
        private string mCancelText;

        private TextBox mTextBox;

        /// <summary>
        /// Null unless OK was clicked; B_Click sets it from the text box.
        /// </summary>
        public string Result;

        public InputBox( string title, string prompt, string defaultText, string oKText, string cancelText )
        {
            mTitle = title;
            mPrompt = prompt;
            mDefaultText = defaultText;
            mOKText = oKText;
            mCancelText = cancelText;
        }

        public static DialogResult Show(string title, string prompt, string defaultText, string oKText, string cancelText, out string result)
        {
            DialogResult r;
            InputBox i = new InputBox(title, prompt, defaultText, oKText, cancelText);

            r = i.ShowDialog();
            result = i.Result;
            return r;
        }

        /// <summary>
        /// Hides Form.ShowDialog rather than overriding it, so Show reaches this version only
        /// because it calls through an InputBox-typed variable.
        /// </summary>
        public DialogResult ShowDialog()
        {
            Form M = new Form();
            M.FormBorderStyle = FormBorderStyle.FixedDialog;

            Label L = new Label();
            M.Controls.Add(L);
            L.Location = new Point(5, 5);
            L.AutoSize = true;
            L.Text = mPrompt;

            mTextBox = new TextBox();
            M.Controls.Add(mTextBox);
            // Places the text box 5px to the right of the label's right edge, on the same top
            // line.
            mTextBox.Location = new Point(L.Width + L.Location.X + 5, L.Location.Y);
            mTextBox.Text = mDefaultText == null ? "" : mDefaultText;
            mTextBox.Width = 120;
            // Makes the label as tall as the text box and centres it vertically, so the prompt
            // lines up with the entry text.
            L.Height = mTextBox.Height;
            L.TextAlign = ContentAlignment.MiddleLeft;
            Button B = new Button();
            B.DialogResult = DialogResult.OK;
            B.Text = mOKText;
            M.Controls.Add(B);

            Button C = new Button();
            C.DialogResult = DialogResult.Cancel;
            C.Text = mCancelText;
            M.Controls.Add(C);

            // Puts the buttons 5px below the text box and right-aligns them to its right edge,
            // with Cancel last and a 5px gap before it.
            B.Location = new Point(mTextBox.Location.X + mTextBox.Width - B.Width - 5 - C.Width, mTextBox.Location.Y + mTextBox.Height + 5);
            C.Location = new Point(mTextBox.Location.X + mTextBox.Width - C.Width, B.Location.Y);
            B.Click += new System.EventHandler(B_Click);
            // Pressing Enter triggers OK through AcceptButton, which also raises Click and so runs
            // B_Click.
            B.NotifyDefault(true);
            M.AcceptButton = B;

            // Adds the border and title bar thickness (Bounds minus ClientRectangle), so the
            // client area ends 5px past the rightmost control and 5px below the buttons.
            M.Width = mTextBox.Location.X + mTextBox.Width + 5 + ( M.Bounds.Width - M.ClientRectangle.Width);
            M.Height = B.Location.Y + B.Height + 5 + ( M.Bounds.Height - M.ClientRectangle.Height );
            M.StartPosition = FormStartPosition.Manual;
            // MousePosition is in screen coordinates, matching the form's Location with manual
            // start position.
            M.Location = Control.MousePosition;
            M.Text = mTitle;
            return M.ShowDialog();
        }
        private void B_Click( object sender, EventArgs e )
        {
            Result = mTextBox.Text;
        }
    }
}
