using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Dialog generating a sequence of transponder ids: the trailing number of the first id counts
    /// up, keeping its width ("ABCDE08" with count 3 gives ABCDE08, ABCDE09, ABCDE10). For the chip
    /// file each tag gets a new participant with bib numbers counting up from the first bib.
    /// </summary>
    public class TagGenerator : Form
    {
        private TextBox tbxFirstId;
        private NumericUpDown nudCount;
        private NumericUpDown nudFirstBib;

        public TagGenerator(bool withBib, int firstBib)
        {
            Text = "Generate Transponder Sequence";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            tbxFirstId = new TextBox();
            nudCount = new NumericUpDown();
            // Count is bounded 1..100000, so at least one tag is generated.
            nudCount.Maximum = 100000;
            nudCount.Minimum = 1;
            nudCount.Value = 10;
            nudFirstBib = new NumericUpDown();
            nudFirstBib.Maximum = int.MaxValue;
            nudFirstBib.Value = firstBib;

            int y = 12;
            AddRow("First transponder ID:", tbxFirstId, ref y);
            AddRow("Count:", nudCount, ref y);
            if (withBib)
                AddRow("First bib number:", nudFirstBib, ref y);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            // Both button columns end at 292, like the input column (148 + 144). The client width
            // adds a 12 px margin to reach 304.
            btnOk.SetBounds(136, y + 4, 75, 23);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(217, y + 4, 75, 23);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(304, btnOk.Bottom + 12);
        }

        private void AddRow(string caption, Control control, ref int y)
        {
            Label label = new Label();
            label.Text = caption;
            // Labels sit 3 px lower than their control to line up the text. Each row takes 28 px.
            label.SetBounds(12, y + 3, 130, 20);
            control.SetBounds(148, y, 144, 20);
            Controls.Add(label);
            Controls.Add(control);
            y += 28;
        }

        /// <summary>
        /// Returns the generated tags, or null when the dialog is cancelled or no id was entered.
        /// </summary>
        public static TagList ShowTagGenerator(Manager manager, IWin32Window owner, bool isCompareSeq, bool isChipFileAdd)
        {
            // Bibs continue after the highest existing one, or start at 1 with no participants.
            int firstBib = (manager.Participants.Count > 0) ? manager.Participants.Max((p) => p.Bib) + 1 : 1;
            using (TagGenerator dlg = new TagGenerator(isChipFileAdd, firstBib))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK || dlg.tbxFirstId.Text.Trim().Length == 0)
                    return null;

                string firstId = dlg.tbxFirstId.Text.Trim();

                int prefixLength = firstId.Length;
                // Only trailing digits count: "A1B23" gives prefix "A1B" and number 23. An
                // all-digit id has an empty prefix.
                while (prefixLength > 0 && char.IsDigit(firstId[prefixLength - 1]))
                    prefixLength--;
                string prefix = firstId.Substring(0, prefixLength);
                string digits = firstId.Substring(prefixLength);
                // An id without trailing digits counts from 0, so "ABC" gives ABC0, ABC1 and so
                // on. A number too large for long makes long.Parse throw OverflowException.
                long number = (digits.Length > 0) ? long.Parse(digits) : 0;
                int bib = (int)dlg.nudFirstBib.Value;

                TagList tags = new TagList(manager);
                for (int i = 0; i < (int)dlg.nudCount.Value; i++)
                {
                    // The width is a minimum, not a limit: "A98" with count 3 gives A98, A99,
                    // A100.
                    string id = prefix + (number + i).ToString(new string('0', Math.Max(1, digits.Length)));
                    TagTool.Tag tag = new TagTool.Tag(null, id);
                    if (isChipFileAdd)
                        tag.Participant = new Participant(manager, id, bib++);
                    tags.Add(tag);
                }
                return tags;
            }
        }
    }
}
