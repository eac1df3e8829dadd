using System;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Modal prompt for a single line of text.
    /// </summary>
    public class InputBox : Form
    {
        private Label lblPrompt;
        private TextBox tbxValue;
        private Button btnOk;
        private Button btnCancel;

        public InputBox(string prompt, string title, string defaultValue)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            lblPrompt = new Label();
            lblPrompt.Text = prompt;
            lblPrompt.Location = new Point(12, 12);
            // Measured for the 360 px width. The box and buttons are placed from its Bottom, so a
            // taller prompt pushes them down.
            lblPrompt.Size = lblPrompt.GetPreferredSize(new Size(360, 0));

            tbxValue = new TextBox();
            tbxValue.Text = defaultValue;
            tbxValue.SetBounds(12, lblPrompt.Bottom + 8, 360, 20);

            btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(216, tbxValue.Bottom + 12, 75, 23);

            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            // Cancel ends at 372, the right edge of the text box (12 + 360). OK ends 6 px to its
            // left.
            btnCancel.SetBounds(297, tbxValue.Bottom + 12, 75, 23);

            Controls.AddRange(new Control[] { lblPrompt, tbxValue, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // 384 is the 372 px right edge plus a 12 px margin.
            ClientSize = new Size(384, btnOk.Bottom + 12);
        }

        /// <summary>
        /// Returns the entered text, or null when the dialog is cancelled.
        /// </summary>
        public static string ShowInputBox(IWin32Window owner, string prompt, string title, string defaultValue)
        {
            using (InputBox dlg = new InputBox(prompt, title, defaultValue))
            {
                // The text is read before the using block disposes the dialog. An empty entry
                // returns "" rather than null.
                return (dlg.ShowDialog(owner) == DialogResult.OK) ? dlg.tbxValue.Text : null;
            }
        }
    }
}
