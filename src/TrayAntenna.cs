/*
 * Represents one antenna position within a scan pass, counted as a row antenna when RowIndex is
 * above 0 and as a column antenna otherwise, and collects the detections that fall inside its scan
 * time window. GrabDetection accepts a detection only after ScanStart has been set. It stamps the
 * detection with this antenna's index and pass, locking the detection and then the list so
 * concurrent callers do not interleave.
 */
using System;
using System.Collections.Generic;


namespace TagTool
{
    public class TrayAntenna
    {
        public int Id { get; set; }

        public int Pass { get; set; }
        public int Index { get; set; }
        public int RowIndex { get; set; }
        public int ColIndex { get; set; }
        public DateTime ScanStart { get; set; }
        public DateTime ScanEnd { get; set; }
        /// <summary>
        /// ScanStart stays at DateTime.MinValue until a scan window is opened; ScanEnd defaults to
        /// MaxValue, so an opened window has no end until one is set.
        /// </summary>
        public bool IsInitialized { get { return ScanStart != DateTime.MinValue; } }
        public bool IsValid { get; set; }

        public DetectionList Detections { get; set; }
        public List<Tag> Tags { get { return Detections.ConvertAll<Tag>(delegate(Detection d) { return d == null ? null : d.Tag; }); } }

        public TrayAntenna()
        {
            this.Detections = new DetectionList();
            this.ScanStart = DateTime.MinValue;
            this.ScanEnd = DateTime.MaxValue;
            this.IsValid = true;
        }

        public TrayAntenna(int rowIndex, int colIndex, int scanPass) : this()
        {
            // Packs position and pass into numbers: row 2, col 3, pass 1 give Index 2 * 16 + 3 =
            // 35 and Id 35 * 256 + 1 = 8961. The packing stays distinct while col is below 16 and
            // pass is below 256.
            Index = (rowIndex << 4) + colIndex;
            Id = (Index << 8) + scanPass;
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Pass = scanPass;
        }

        public bool GrabDetection(Detection detection)
        {
            // The time window includes ScanStart and excludes ScanEnd.
            if (this.IsInitialized && detection.DetectionTime >= this.ScanStart && detection.DetectionTime < this.ScanEnd)
            {
                Dbg.Log(Dbg.Level.Detail, this, "Assigning " + detection + " to " + this);
                lock (detection)
                {
                    detection.TrayScanAntenna = this.Index;
                    detection.TrayScanPass = this.Pass;
                }
                lock (this.Detections)
                {
                    this.Detections.Add(detection);
                }
                return true;
            }
            return false;
        }

        public bool HasTagDetection(Detection detection)
        {
            return Detections.FindEqual(detection.TransponderId) != null;
        }

        public bool IsSimilar(TrayAntenna antenna)
        {
            // True for another antenna of the same pass when both are row antennas (RowIndex above
            // 0) or both have ColIndex above 0.
            return antenna != this && antenna.Pass == this.Pass && ((this.RowIndex > 0 && antenna.RowIndex > 0) || (this.ColIndex > 0 && antenna.ColIndex > 0));
        }

        public override string ToString()
        {
            return String.Format("{0} {1} (Pass {2})", this.RowIndex > 0 ? "Row" : "Column", this.RowIndex > 0 ? this.RowIndex : this.ColIndex, this.Pass + 1);
        }
    }
}
