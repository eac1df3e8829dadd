/*
 * Models one printed tray: a grid of tag places built from the project's template, each bound to a
 * participant, together with scan and check states, generated tray codes and a cached preview
 * image. SetManager must run first, since it links the manager and project and creates the places
 * the other methods iterate. ProcessDetections acts once the manager's tray scanner has stopped
 * scanning. It copies antenna detections into the places, decides the scan or check result, binds
 * tags to participants, rebuilds the tray codes with UpdateTrayData and queues the tags for
 * output. Draw renders the same state either for the screen, with status colours and per-cell
 * text, or for printing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;

namespace TagTool
{
    /// <summary>
    /// Encapsulates a tray of transponder places
    /// </summary>
    public class Tray : SettingsBase
    {
        //**************************
        // Properties
        //**************************
        [XmlIgnore]
        public Manager Manager { get; set; }

        [XmlIgnore]
        [Category("General"), DisplayName("Project")]
        public TrayProject Project { get; set; }
        /// <summary>
        /// Read through Project on every access, so Project must be set, and the template named in
        /// its settings must exist, before SetManager or any drawing.
        /// </summary>
        [XmlIgnore]
        [Category("General"), DisplayName("Template")]
        public Template TrayTemplate { get { return Project.TrayTemplate; } }

        [Browsable(false)]
        public int Index { get; set; }
        [Browsable(true), Category("General"), DisplayName("Index")]
        public int DisplayIndex { get { return Index + 1; } }
        [Browsable(true), Category("General"), DisplayName("Name")]
        public string Name { get; set; }

        [Category("State"), DisplayName("Scan Error")]
        public string ScanError { get; set; }
        [Category("State"), DisplayName("Scan State")]
        public ScanStates ScanState { get; set; }
        [Category("State"), DisplayName("Check State")]
        public ScanStates CheckState { get; set; }
        [Category("State"), DisplayName("Is Printed")]
        public bool IsPrinted { get; set; }

        [Category("Info"), DisplayName("Scan Time")]
        public DateTime ScanTime { get; set; }
        public int ScanCount { get; set; }
        public int ScanDuration { get; set; }
        [Browsable(true), Category("Info"), DisplayName("First Bib Index")]
        public Participant FirstBib { get { TagPlace place = TagPlaces.Find(delegate(TagPlace p) { return p.BibNum != null; }); return place == null ? null : place.BibNum; } }
        [Browsable(true), Category("Info"), DisplayName("Last Bib Index")]
        public Participant LastBib { get { TagPlace place = TagPlaces.FindLast(delegate(TagPlace p) { return p.BibNum != null; }); return place == null ? null : place.BibNum; } }
        /// <summary>
        /// Counts the places that have a participant; on the last tray of a project this can be
        /// below the template's TagCount.
        /// </summary>
        [ReadOnly(true)]
        public int ExpectedTagCount { get { return TagPlaces.FindAll(delegate(TagPlace p) { return p.BibNum != null; }).Count; } }

        public List<TagPlace> TagPlaces { get; set; }
        public string TransponderIdString { get; set; }
        public string ChipFileString { get; set; }
        public string ChipFileChecksum { get; set; }
        public string TagString { get; set; }
        [Category("Data"), DisplayName("Tray Code")]
        public string TrayCode { get; set; }
        public string TrayCodeLarge { get; set; }

        /// <summary>
        /// True for a tray with no places, since TrueForAll holds on an empty list.
        /// </summary>
        public bool IsValid { get { return TagPlaces.TrueForAll(e => e.IsValid); } }

        [XmlIgnore]
        public Image DisplayImage { get; set; }

        //**************************
        // Constructors
        //**************************
        public Tray() : base()
        {
            Name = "Tray";
            ScanState = ScanStates.None;
            TagPlaces = new List<TagPlace>();
        }
        public Tray(Manager manager, TrayProject project) : this()
        {
            SetManager(manager, project);
        }
        public Tray(Manager manager, TrayProject project, int index) : this(manager, project)
        {
            SetIndex(index);
        }

        //**************************
        // Methods: Object
        //**************************
        public override string ToString()
        {
            return this.Name;
        }

        //**************************
        // Methods
        //**************************

        //
        // Properties
        //
        public void SetManager(Manager manager, TrayProject project)
        {
            // Links the tray to its manager and project, then discards any existing places and
            // rebuilds them from the template, so participant bindings and scan results held by
            // the old places are lost.
            Manager = manager;
            Project = project;

            TagPlaces.Clear();
            int tagIndex = 0;
            // Columns form the outer loop, so places are numbered down each column: with 5 rows,
            // row 0 of column 1 gets tag index 5. UpdateTrays hands out participants in this same
            // order.
            for (int colIndex = 0; colIndex < TrayTemplate.ColCount; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < TrayTemplate.RowCount; rowIndex++)
                {
                    TagPlaces.Add(new TagPlace(rowIndex, colIndex, tagIndex++));
                }
            }
        }

        public void SetIndex(int index)
        {
            Index = index;
            // Names the tray from its one-based index, so index 6 gives "#0007".
            Name = string.Format(TRAY_IDXFMT, DisplayIndex);
        }

        public void Reset()
        {
            ScanState = Tray.ScanStates.None;
            CheckState = Tray.ScanStates.None;
            IsPrinted = false;
            ScanError = null;
            ScanCount = 0;
            ScanDuration = 0;
            ScanTime = DateTime.MinValue;
            // Clears each participant's transponder link, and clears a tag's participant only
            // while it still points at this place's participant, so a tag already bound to another
            // participant keeps that binding.
            foreach (TagPlace place in TagPlaces)
            {
                if (place.BibNum != null)
                {
                    place.BibNum.SetTransponderId(null);
                }
                if (place.Tag != null)
                {
                    if (place.Tag.Participant == place.BibNum)
                    {
                        place.Tag.AssignBibNumber(null);
                    }
                }
                place.Reset();
            }
            TrayCode = "";
            ChipFileString = "";
            ChipFileChecksum = "";
            // Rebuilds the preview so it shows the cleared state, then sets the changed flag.
            Redraw(false);
            SetChangedFlag();
        }

        public void Invalidate()
        {
            // Disposes the cached preview bitmap to release its GDI+ resources before the
            // reference is dropped.
            if (DisplayImage != null)
                DisplayImage.Dispose();
            DisplayImage = null;
        }

        public void ProcessDetections()
        {
            DeviceReaderActive trayScanner = Manager.TrayScanner;
            // Nothing happens without a scanner or while it is still scanning; detections are
            // taken only after a scan has stopped.
            if (trayScanner == null || trayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Scanning)
            {
                return;
            }

            DeviceReaderBarcode barcodeReader = Manager.BarcodeReader;
            bool mustProcessScan = (ScanState == ScanStates.Processing);
            bool mustProcessCheck = (CheckState == ScanStates.Processing);
            // Only a tray whose scan or check state has been set to Processing takes part; any
            // other tray returns here untouched.
            if (!mustProcessScan && !mustProcessCheck)
            {
                return;
            }

            // Copy valid detections for the current scan to the tray places
            foreach (TagPlace place in TagPlaces)
            {
                place.GrabDetections(trayScanner.TrayScanAntennas, mustProcessScan, mustProcessCheck);
                // A transponder that is already the tag of a place on another tray of the same
                // project marks this place invalid, so one tag cannot sit on two trays, and a
                // finished scan then ends as Error.
                if (place.IsValid && place.TransponderId != null)
                {
                    if (Project.Trays.Find(t => t != this && t.TagPlaces.Exists(p => p.Tag != null && p.Tag.Id == place.TransponderId)) != null)
                    {
                        place.IsValid = false;
                    }
                }
            }

            if (mustProcessScan)
            {
                // Update tray scanning state
                ScanTime = trayScanner.TrayScanFinish;
                // Finished gives Successful only when every place is valid, and a scanner error
                // gives Error; any other scanner state leaves ScanState at Processing for a later
                // call to settle.
                if (trayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Finished)
                {
                    ScanState = IsValid ? ScanStates.Successful : ScanStates.Error;
                }
                else if (trayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Error)
                {
                    ScanState = ScanStates.Error;
                }
                if (ScanState != ScanStates.Processing)
                {
                    // The duration is stored in whole milliseconds and only when both scanner
                    // timestamps are set: a start at 0.0 s and a finish at 2.5 s give 2500.
                    if (trayScanner.TrayScanFinish != DateTime.MinValue && trayScanner.TrayScanStart != DateTime.MinValue)
                    {
                        ScanDuration = Convert.ToInt32(trayScanner.TrayScanFinish.Subtract(trayScanner.TrayScanStart).TotalMilliseconds);
                    }
                }

                // Assign tags to bib numbers
                if (ScanState == ScanStates.Successful)
                {
                    TagList taglist = new TagList();
                    foreach (TagPlace place in TagPlaces)
                    {
                        if (place.IsValid && place.Tags.Count > 0 && place.BibNum != null)
                        {
                            // The first tag detected at the place becomes its tag; IsReassigned
                            // records that this tag was bound to a different participant before.
                            Tag tag = place.Tags[0];
                            place.Tag = tag;

                            // Check if the bib number changes for this tag
                            if (tag.Participant != place.BibNum)
                                place.IsReassigned = true;

                            tag.AssignBibNumber(place.BibNum);
                            tag.ParentTray = this;
                            tag.TrayPlace = place;

                            taglist.Add(place.Tag);
                        }
                    }
                    // Tray codes are rebuilt before the check comparison below, so when scan and
                    // check are processed in the same call, the check compares against the new
                    // checksum.
                    UpdateTrayData();

                    // Only the tags bound in this pass are queued for output.
                    Manager.EnqueueForOutputs(taglist.ToArray());
                }
            }

            // Compare scan result of control scan
            if (barcodeReader != null && mustProcessCheck)
            {
                // The check passes when the scanner finished, every place is valid and the last
                // barcode read describes this tray; a scanner error fails it. Other scanner
                // states, or a missing barcode reader, leave CheckState at Processing.
                string trayCode = barcodeReader.LastScanData;
                if (trayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Finished)
                {
                    CheckState = IsValid && IsTrayIdentical(trayCode) ? ScanStates.Successful : ScanStates.Error;
                }
                else if (trayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Error)
                {
                    CheckState = ScanStates.Error;
                }
            }

            Redraw(false);
            SetChangedFlag();
        }

        public bool TagsIdentical(Tray tray)
        {
            // Equal only when both TagString values match as strings; two null values also count
            // as equal.
            return tray.TagString == TagString;
        }

        public void UpdateTrayData()
        {
            // Builds one text line per template row, holding that row's tag ids in place order
            // separated by tabs, with an empty field for a place without a tag.
            List<string> transponderIdPerRow = new List<string>();
            for (int rowIndex = 0; rowIndex < TrayTemplate.RowCount; rowIndex++)
            {
                transponderIdPerRow.Add(string.Join("\t", TagPlaces.FindAll(p => p.RowIndex == rowIndex).ConvertAll<string>( p => p.Tag == null ? "" : p.Tag.Id).ToArray()));
            }
            TransponderIdString = string.Join("\n", transponderIdPerRow.ToArray());

            // Builds one line per place in list order: "id<TAB>bib", or a lone tab when the place
            // has no tag.
            ChipFileString = string.Join("\n", TagPlaces.ConvertAll<string>(p => p.Tag == null ? "\t" : String.Format("{0}\t{1}", p.Tag.Id, p.Tag.Bib)).ToArray());

            SHA1 sha1 = SHA1.Create();
            // The checksum is the SHA-1 of the ASCII bytes of ChipFileString, turned into text by
            // Utils.BytesToHexString and cut to its first 7 characters, so it changes whenever any
            // id or bib changes.
            ChipFileChecksum = Utils.BytesToHexString(sha1.ComputeHash(Encoding.ASCII.GetBytes(ChipFileString)), "").Substring(0, 7);

            // The first line holds four tab-separated fields: the index such as "#0003", a "~"
            // followed by the checksum, the order id and the scan time. IsTrayIdentical and
            // GetTrayIndexFromTrayCode read this layout back.
            string trayCodeFirstLine = string.Join("\t", new string[] { string.Format(TRAY_IDXFMT, DisplayIndex), "~" + ChipFileChecksum, Project.Data.OrderId, ScanTime.ToString(TRAY_TIMEFMT) });
            // TrayCode follows the first line with the per-row id grid, and TrayCodeLarge follows
            // it with the per-place id and bib list; the empty last element leaves a trailing
            // newline.
            TrayCode = string.Join("\n", new string[] { trayCodeFirstLine, TransponderIdString, "" });
            TrayCodeLarge = string.Join("\n", new string[] { trayCodeFirstLine, ChipFileString, "" });
        }

        //
        // Workflow
        //
        public static int GetTrayIndexFromTrayCode(string trayCode)
        {
            // Returns the one-based index from the first tab field, so "#0003..." yields 3; empty
            // input, a first field without "#" or digits that do not parse give 0.
            if (string.IsNullOrEmpty(trayCode))
            {
                return 0;
            }
            string[] items = trayCode.Split(new char[] { '\t' });
            if (items.Length < 0 || !items[0].StartsWith("#"))
            {
                return 0;
            }
            int index = 0;
            int.TryParse(items[0].Substring(1), out index);
            return index;
        }

        public bool IsTrayIdentical(string trayCode)
        {
            if (string.IsNullOrEmpty(trayCode))
            {
                return false;
            }

            // Only the first line is read, and it needs at least four tab fields with the "#" and
            // "~" prefixes. The match uses the index, checksum and order id, so a code scanned at
            // a different time still matches when the tags and bibs are the same.
            string[] items = trayCode.Split(new char[] { '\n' })[0].Split(new char[] { '\t' });
            if (items.Length < 4 || !items[0].StartsWith("#") || !items[1].StartsWith("~"))
            {
                return false;
            }
            int index = 0;
            int.TryParse(items[0].Substring(1), out index);
            string chipFileChecksum = items[1].Substring(1);
            string orderId = items[2];
            string timestamp = items[3];

            return index == DisplayIndex && chipFileChecksum == ChipFileChecksum && orderId == Project.Data.OrderId;
        }

        //
        // Drawing
        //
        public void Redraw(bool showRectangles = false)
        {
            // Disposes the old bitmap before building the new one, so only the latest preview is
            // held.
            Invalidate();
            DisplayImage = GetImage(showRectangles);
        }

        public Bitmap GetImage(bool showRectangles = false)
        {
            float dpi = TrayTemplate.DPI;
            // Template sizes are millimetres, converted to pixels at 25.4 mm per inch: 210 mm at
            // 150 dpi gives 1240 px, and 297 mm gives 1754 px.
            int imgW = Convert.ToInt32(TrayTemplate.TraySize.Width * dpi / 25.4f);
            int imgH = Convert.ToInt32(TrayTemplate.TraySize.Height * dpi / 25.4f);
            Bitmap img = new Bitmap(imgW, imgH);
            // Giving the bitmap the same dpi makes the millimetre page unit used in Draw cover
            // exactly this pixel size.
            img.SetResolution(dpi, dpi);
            Graphics g = Graphics.FromImage(img);
            Draw(g, PointF.Empty, false, showRectangles);
            g.Dispose();

            return img;
        }

        public void Draw(Graphics g, PointF origin, bool isPrinting, bool showRectangles = false)
        {
            Dbg.Log(Dbg.Level.Detail, this, "Drawing tray " + Name);

            // All coordinates below, including the ScanError position, are in millimetres.
            g.PageUnit = GraphicsUnit.Millimeter;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Draw tray area outline and fill with white
            RectangleF trayRect = new RectangleF(PointF.Empty, TrayTemplate.TraySize);
            trayRect.Offset(origin);

            using Pen pen = new Pen(TrayTemplate.OutlineColor, TrayTemplate.OutlineWidth);
            Brush brush = Brushes.White;

            // Screen colours: a scan error gives red; otherwise a check error gives orange and a
            // check success gives green. Printing always uses white.
            if (!isPrinting)
            {
                if (ScanState == Tray.ScanStates.Error)
                {
                    brush = Brushes.LightCoral;
                }
                else if (CheckState == Tray.ScanStates.Error)
                {
                    brush = Brushes.Orange;
                }
                else if (CheckState == Tray.ScanStates.Successful)
                {
                    brush = Brushes.LightGreen;
                }
            }
            g.FillRectangle(brush, trayRect);
            if (!isPrinting || TrayTemplate.PrintLines)
            {
                g.DrawRectangle(pen, trayRect.Left, trayRect.Top, trayRect.Width, trayRect.Height);
            }

            // Moves the rectangle's location to the tray centre, which is the reference point
            // passed to every tray field.
            trayRect.Offset(trayRect.Width / 2, trayRect.Height / 2);
            foreach (Field f in TrayTemplate.TrayFields)
            {
                f.Draw(this, g, trayRect.Location, showRectangles);
            }

            using Pen linePen = new Pen(TrayTemplate.LineColor, TrayTemplate.LineWidth);
            foreach (TagPlace place in TagPlaces)
            {
                // Cell rectangles come unflipped from the template and are shifted by origin, like
                // the tray outline.
                RectangleF elementRect = TrayTemplate.GetElementRect(place.RowIndex, place.ColIndex);
                elementRect.Offset(origin);

                brush = Brushes.White;

                if (!isPrinting)
                {
                    // Cells are tinted only once a scan result exists, and only for places with a
                    // participant: an invalid place is red, and a valid place whose first tag
                    // reports a low battery is orange.
                    if (ScanState == Tray.ScanStates.Successful || ScanState == Tray.ScanStates.Error)
                    {
                        if (place.BibNum != null)
                        {
                            if (!place.IsValid)
                            {
                                brush = Brushes.LightCoral;
                            }
                            else if (place.Tags.Count > 0 && (place.Tags[0] as TagActive).IsBatteryLow)
                            {
                                brush = Brushes.Orange;
                            }
                        }
                    }
                }
                g.FillRectangle(brush, elementRect);

                foreach (Field f in TrayTemplate.TransponderFields)
                {
                    // Transponder fields get the place's tag, which is null for an empty place,
                    // and the cell centre as their reference point.
                    f.Draw(place.Tag, g, new PointF(elementRect.Left + elementRect.Width / 2, elementRect.Top + elementRect.Height / 2), showRectangles);
                }

                if (!isPrinting)
                {
                    if (ScanState == Tray.ScanStates.Successful || ScanState == Tray.ScanStates.Error)
                    {
                        using StringFormat fmt = new StringFormat();
                        using Font font = new Font("Arial", 8);
                        fmt.Alignment = StringAlignment.Far;
                        fmt.LineAlignment = StringAlignment.Far;
                        // Bottom-right label showing the bib, the transponder id, the count of
                        // detected tags and the place's maximum confidence, with "--" for a
                        // missing bib or id.
                        g.DrawString(string.Format("{0}: {1} ({2}/{3})",
                                       place.BibNum != null ? place.BibNumber : "--",
                                       place.TransponderId != null ? place.TransponderId : "--",
                                       place.Tags.Count, place.MaxConfidence),
                            font, Brushes.Black, elementRect, fmt);
                    }
                }

                if (!isPrinting || TrayTemplate.PrintLines)
                {
                    g.DrawRectangle(linePen, elementRect.Left, elementRect.Top, elementRect.Width, elementRect.Height);
                }
            }
            // The scan error text sits 10 mm from the top-left corner of the drawing surface and
            // is not shifted by origin.
            if (ScanError != null)
            {
                using Font font = new Font("Arial", 12, FontStyle.Bold);
                g.DrawString(ScanError, font, Brushes.Black, new PointF(10, 10));
            }

            Dbg.Log(Dbg.Level.Detail, this, "Drawing finished");
        }

        //**************************
        // Declarations
        //**************************
        //***********
        //* Workflow
        //***********
        public enum ScanStates { None = 0, Processing, Successful, Error }

        /// <summary>
        /// Index format used in names and tray codes: "#" followed by four digits with leading
        /// zeros, so 12 becomes "#0012".
        /// </summary>
        private static string TRAY_IDXFMT = "#{0:D4}";
        /// <summary>
        /// Scan time as written into the tray codes, to the millisecond.
        /// </summary>
        private static string TRAY_TIMEFMT = "yyyy-MM-dd HH:mm:ss.fff";
    }
}
