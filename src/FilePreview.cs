/*
 * Lets the user pick a delimited text file, choose the separator and the first data line, map each
 * target column to a 1-based column of the file, and preview the result. LoadProfile supplies the
 * target columns. LoadFile reads every line, builds the column titles and then calls LoadData,
 * which splits each line and places the chosen cells at each column's TargetIndex. The open and
 * reload buttons both end in LoadFile. Finishing an edit of a column number reruns only LoadData
 * on the lines already read, so until a file is loaded such an edit leaves the preview empty.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace TagTool
{
    public partial class FilePreview : Form
    {
        /// <summary>
        /// Indexed by the separator combo box's SelectedIndex, so this order must match the combo's
        /// items: tab, semicolon, comma, space.
        /// </summary>
        protected static string[] SEPERATORS = new string[] { "\t", ";", ",", " " };

        protected FileColumn[] m_TargetColumns = null;
        /// <summary>
        /// Holds one row per file line from the first data line on, each row holding one cell per
        /// target column in TargetIndex order; it is the preview list's object set.
        /// </summary>
        protected string[][] m_TargetData = null;

        protected string m_FileName;
        protected string[] m_SourceData;
        /// <summary>
        /// Zero-based index of the first data line, one less than the 1-based number in the
        /// spinner.
        /// </summary>
        protected int m_StartLineIndex;
        protected string[] m_ColumnSeperator;
        protected string[] m_SourceColumnNames;

        public FilePreview()
        {
            InitializeComponent();

            ofdFile.Filter = "All Files (*.csv, *.txt, *.tsv)|*.csv;*.txt;*.tsv|Tab Separated Values (*.tsv, *.txt)|*.tsv;*.txt|Semicolon Separated Values (*.csv, *.txt)|*.csv;*.txt|Comma Separated Values (*.csv, *.txt)|*.csv;*.txt";
            olcColumnsName.AspectGetter = delegate(object x) { return (x as FileColumn).Name; };
            // The column number is shown 1-based while SourceIndex is 0-based: SourceIndex 2
            // displays as 3, and typing 3 stores 2. Typing 0 stores -1, which LoadData treats as
            // having no source and fills with an empty string.
            olcColumnsNumber.AspectGetter = delegate(object x) { return (x as FileColumn).SourceIndex + 1; };
            olcColumnsNumber.AspectPutter = delegate(object x, object value) { (x as FileColumn).SourceIndex = Convert.ToInt32(value) - 1; };
        }

        protected void LoadProfile(FileColumn[] columns)
        {
            m_TargetColumns = columns;
            olvColumns.SetObjects(m_TargetColumns);
        }

        protected void RetrieveFileColumnNames()
        {
            // The title line is the first data line, so with the start past the end of the file
            // there is nothing to name and the previous names stay.
            if (m_StartLineIndex >= m_SourceData.Length)
                return;

            string[] titleLine = new string[m_SourceData[m_StartLineIndex].Split(m_ColumnSeperator, StringSplitOptions.None).Length];
            string[] headerLine = null;

            if (m_StartLineIndex > 0)
                headerLine = m_SourceData[m_StartLineIndex - 1].Split(m_ColumnSeperator, StringSplitOptions.None);

            for (int columnIndex = 0; columnIndex < titleLine.Length; columnIndex++)
            {
                titleLine[columnIndex] = string.Format("Column {0}", columnIndex + 1);

                if (headerLine != null && columnIndex < headerLine.Length && !string.IsNullOrEmpty(headerLine[columnIndex].Trim()))
                    titleLine[columnIndex] += string.Format(" ({0})", headerLine[columnIndex].Trim());
            }

            m_SourceColumnNames = titleLine;
            olvColumns.BuildList();
        }

        protected void LoadData()
        {
            if (m_SourceData == null || m_StartLineIndex >= m_SourceData.Length)
                return;
            
            // Lines before the start index are skipped, so 10 lines with a start index of 2 give 8
            // preview rows; a start past the end returns early and the previous preview stays.
            m_TargetData = new string[m_SourceData.Length - m_StartLineIndex][];

            for (int lineIndex = m_StartLineIndex; lineIndex < m_SourceData.Length; lineIndex++)
            {
                string[] sourceLine = m_SourceData[lineIndex].Split(m_ColumnSeperator, StringSplitOptions.None);
                int targetLineIndex = lineIndex - m_StartLineIndex;
                m_TargetData[targetLineIndex] = new string[m_TargetColumns.Length];

                // Each TargetIndex must lie within the target column count. A SourceIndex outside
                // the split line, as on a short line, yields an empty cell rather than an error.
                foreach (FileColumn fileColumn in m_TargetColumns)
                    m_TargetData[targetLineIndex][fileColumn.TargetIndex] = fileColumn.SourceIndex >= 0 && fileColumn.SourceIndex < sourceLine.Length ? sourceLine[fileColumn.SourceIndex] : "";
            }

            olvPreview.SetObjects(m_TargetData);
        }

        protected void LoadFile()
        {
            // Environment variables in the typed path are expanded and the result made absolute
            // before the existence check.
            m_FileName = Path.GetFullPath(Environment.ExpandEnvironmentVariables(tbxFileName.Text));
            m_StartLineIndex = Convert.ToInt32(nudFileFirstLine.Value) - 1;
            m_ColumnSeperator = new string[] { SEPERATORS[cbxColumnSeperator.SelectedIndex] };


            // A missing file throws before the lines are read, though the name, start index and
            // separator fields are already updated.
            if(!File.Exists(m_FileName))
                throw new Exception("File does not exist:\n" + m_FileName);

            m_SourceData = File.ReadAllLines(m_FileName);
            RetrieveFileColumnNames();
            LoadData();
        }

        private void btnFileReload_Click(object sender, EventArgs e)
        {
            LoadFile();
        }

        private void btnFileOpen_Click(object sender, EventArgs e)
        {
            // Opens the dialog in the folder of the current path when one is typed.
            if (!string.IsNullOrWhiteSpace(tbxFileName.Text))
                ofdFile.InitialDirectory = Path.GetDirectoryName(tbxFileName.Text);
            ofdFile.FileName = "";

            if (ofdFile.ShowDialog() != DialogResult.OK)
                return;

            tbxFileName.Text = ofdFile.FileName;

            // Filter indexes are 1-based: the tab, semicolon and comma filters (2, 3, 4) preset
            // the separator, while the all-files filter (1) keeps the current choice.
            if (ofdFile.FilterIndex == 2)
                cbxColumnSeperator.SelectedIndex = 0;
            else if (ofdFile.FilterIndex == 3)
                cbxColumnSeperator.SelectedIndex = 1;
            else if (ofdFile.FilterIndex == 4)
                cbxColumnSeperator.SelectedIndex = 2;

            LoadFile();
        }

        private void olvColumns_CellEditFinished(object sender, CellEditEventArgs e)
        {
            LoadData();
        }
    }

    public class FileColumn
    {
        public string Name { get; set; }
        public int SourceIndex { get; set; }
        public int TargetIndex { get; set; }

        public FileColumn()
        {
        }

        public FileColumn(string name, int sourceIndex, int targetIndex)
        {
            Name = name;
            SourceIndex = sourceIndex;
            TargetIndex = targetIndex;
        }
    }
}
