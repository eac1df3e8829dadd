using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
namespace TagTool {
    /// <summary>
    /// Base class for detections. This contains the main data used for software-internal operations.
    /// </summary>
    public abstract class Detection : SettingsBase {
        /// <summary>
        /// The device this detection was received by.
        /// </summary>
        protected DeviceReader m_Reader;
        /// <summary>
        /// The detected tag (if known).
        /// </summary>
        protected Tag m_Tag;

        /// <summary>
        /// Core manager instance alias (XmlIgnore!).
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Manager Manager { get; set; }
        /// <summary>
        /// Unique instance identifier. Includes HEX Tag id and timestamps.
        /// </summary>
        [Browsable(false)]
        public string Key { get { return String.Format("{0}{1}", DetectionTime.Ticks, TransponderId); } }
        /// <summary>
        /// The device this detection was received by (XmlIgnore!).
        /// </summary>
        [XmlIgnore]
        [Category("  Details")][DisplayName("Device")]
        public DeviceReader Reader { get { return m_Reader; } }
        /// <summary>
        /// The detected tag, if any (XmlIgnore!).
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Tag Tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Whether this detection has a Tag attached to it.
        /// </summary>
        protected bool HasTag { get { return m_Tag != null; } }
        /// <summary>
        /// Whether this detection has a Tag with Bib attached to it.
        /// </summary>
        protected bool HasBib { get { return m_Tag != null && m_Tag.Participant != null; } }

        /// <summary>
        /// Transponder ID of this detected tag.
        /// </summary>
        [Category("  Details")][DisplayName(" Transponder ID")]
        public string TransponderId { get; set; }
        /// <summary>
        /// <b>[CUSTOM APP ONLY USE THIS!]</b> Order ID of this detected tag.
        /// </summary>
        [Category("  Details")][DisplayName(" Order ID")]
        public string OrderId { get; set; }
        /// <summary>
        /// Timestamp when this tag was first detected.
        /// </summary>
        [Category(" Timestamps")][DisplayName("First Detection")]
        public DateTime FirstDetectionTime { get; set; }
        /// <summary>
        /// Timestamp when this tag was last detected.
        /// </summary>
        [Category(" Timestamps")][DisplayName("Last Detection")]
        public DateTime DetectionTime { get; set; }
        /// <summary>
        /// Timestamp when this tag was last transferred (from reader device).
        /// </summary>
        [Category(" Timestamps")][DisplayName("Transfer Time")]
        public DateTime TransferTime { get; set; }
        /// <summary>
        /// List of detection timestamps of child detects summarized in this detection.
        /// </summary>
        [Browsable(false)]
        public List<DateTime> ChildDetections { get; set; }
        /// <summary>
        /// Consecutive number of how often this tag has been detected since the start of internal logging (this session only).
        /// </summary>
        [Category("  Details")][DisplayName("Hits")]
        public int HitCount { get; set; }
        /// <summary>
        /// Timestamp when this tag was detected, relative (in time) to the start of internal logging (this session only).
        /// </summary>
        [Category(" Timestamps")][DisplayName("Timing")]
        public TimeSpan Timing { get { return (Manager != null) ? Manager.Timing.GetTiming(DetectionTime) : TimeSpan.Zero; } }
        /// <summary>
        /// Whether this detection was received in an active state, which is defined using SettingsGeneral.TagDetectionTimeout.
        /// </summary>
        [Browsable(false)]
        public bool IsDetecting {
            // Needs Manager to be set; a detection whose Manager is null throws a
            // NullReferenceException here.
            get {
                // A timestamp in the future counts as not detecting, rather than giving a negative
                // elapsed time.
                if (DetectionTime < DateTime.Now) {
                    // With the default of 1000 ms, a detection stamped 0.8 s ago is active and one
                    // stamped 1.2 s ago is not.
                    return DateTime.Now.Subtract(DetectionTime).TotalMilliseconds < Manager.Settings.General.TagDetectionTimeout;
                }
                return false;
            }
        }
        /// <summary>
        /// Whether this detection was received recently, which is defined using SettingsGeneral.TransferTimeout.
        /// </summary>
        [Browsable(false)]
        public bool IsRecentlyTransferred {
            get {
                // A transfer time in the future is treated as not recent.
                if (TransferTime < DateTime.Now) {
                    return DateTime.Now.Subtract(TransferTime).TotalMilliseconds < Manager.Settings.General.TransferTimeout;
                }
                return false;
            }
        }
        /// <summary>
        /// Whether this detection originated from a marker passing event.
        /// </summary>
        [Browsable(false)]
        public bool IsMarkerPassing {
            // Marker passings are recognised only by this exact transponder id; ParseAscii reads
            // tray-scan data only for this id.
            get { return TransponderId != null && TransponderId == "00000127"; }
        }
        /// <summary>
        /// Bib number of the detected tag's participant, if any, as an integer.
        /// </summary>
        [Browsable(false)]
        public int BibNumInt { get { return !HasBib ? 0 : m_Tag.Participant.Bib; } }
        /// <summary>
        /// Bib number of the tag's participant, if any, as a string.
        /// </summary>
        [Category(" Assignment")][DisplayName("Bib")]
        public string BibNumber { get { return !HasBib ? "" : Convert.ToString(m_Tag.Participant.Bib); } }
        /// <summary>
        /// Whether this detection originated from an Active Tags tray scan.
        /// </summary>
        [Category(" Assignment")][DisplayName("Participant")][Browsable(false)]
        public bool IsFromTrayScan { get; set; }
        /// <summary>
        /// Used internally to identify the origin of a tray scan detection.
        /// </summary>
        [Browsable(false)]
        public int TrayScanPass { get; set; }
        /// <summary>
        /// Used internally to identify the origin of a tray scan detection.
        /// </summary>
        [Browsable(false)]
        public int TrayScanAntenna { get; set; }
        /// <summary>
        /// Used internally to identify the index of this detection.
        /// </summary>
        [Browsable(false)]
        public int Index { get; set; }

        /// <summary>
        /// Initializes a new instance of the Detection class (default constructor).
        /// </summary>
        public Detection() {
            // override from SerializableBase -> do not reset serializable to true here
            TransferTime = DateTime.Now;
            // Parameterless so that XML deserialization can build the concrete subclasses;
            // ChildDetections must exist before RegisterDetection is called.
            ChildDetections = new List<DateTime>();
        }
        /// <summary>
        /// Initializes a new instance of the Detection class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Device the detection was received by.</param>
        public Detection(Manager manager, DeviceReader reader) : this() {
            Manager = manager;
            m_Reader = reader;
        }
        /// <summary>
        /// Initializes a new instance of the Detection class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Device the detection was received by.</param>
        /// <param name="detectionTime">Detection timestamp.</param>
        /// <param name="hitCount">How often this tag was detected.</param>
        /// <param name="transponderId">Transponder's ID.</param>
        public Detection(Manager manager, DeviceReader reader, DateTime detectionTime, int hitCount, string transponderId) : this(manager, reader) {
            FirstDetectionTime = detectionTime;
            DetectionTime = detectionTime;
            HitCount = hitCount;
            // A null or empty id is replaced with "INVALID", so TransponderId is never empty after
            // this constructor runs.
            if (String.IsNullOrEmpty(transponderId)) { // launches when an invalid backscatter gets received
                transponderId = "INVALID";
            }
            TransponderId = transponderId;
        }
        /// <summary>
        /// Initializes a new instance of the Detection class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Device the detection was received by.</param>
        /// <param name="detectionTime">Detection timestamp.</param>
        /// <param name="hitCount">How often this tag was detected.</param>
        /// <param name="transponderId">Transponder's ID.</param>
        /// <param name="orderId">Transponder's Order ID.</param>
        public Detection(Manager manager, DeviceReader reader, DateTime detectionTime, int hitCount, string transponderId, string orderId) : this(manager, reader, detectionTime, hitCount, transponderId) {
            OrderId = orderId; // order id is null for all non-marker-based detections
        }
        /// <summary>
        /// Returns a string representation of this class.
        /// </summary>
        public override string ToString() {
            // Without a Manager the configured DetectionTimeFormat cannot be applied, so the
            // default DateTime format is used instead.
            return Manager != null ? Manager.FormatDetectionTime(DetectionTime) : DetectionTime.ToString();
        }

        /// <summary>
        /// Checks wether two detections are equal.
        /// </summary>
        /// <param name="detection">Instance of a detection class to compare to.</param>
        public bool Equals(Detection detection) {
            // Not symmetric: this returns true when the other detection's last time lies within
            // this detection's first-to-last span. It throws if detection is null.
            return (
                this.TransponderId == detection.TransponderId &&
                detection.DetectionTime >= this.FirstDetectionTime &&
                detection.DetectionTime <= this.DetectionTime
            );
        }
        /// <summary>
        /// Checks if another detection is similar to this one. Similar detections are (in this order):
        /// <list type="bullet">
        ///     <item>Duplicates</item>
        ///     <item>Detections in tags' detection timeout time frame</item>
        /// </list>
        /// </summary>
        /// <param name="detection">The detection to compare against.</param>
        public bool IsSimilar(Detection detection) {
            // An active detection is only ever similar to its exact duplicate; the time-window
            // merge applies to passive detections only.
            if (this is DetectionActive) {
                return IsDuplicate(detection);
            } else if (detection is DetectionPassive && TransponderId == detection.TransponderId &&
                       detection.DetectionTime >= (this.FirstDetectionTime.AddMilliseconds(-Manager.Settings.General.TagDetectionTimeout)) &&
                       detection.DetectionTime <= this.DetectionTime.AddMilliseconds(+Manager.Settings.General.TagDetectionTimeout)) {
                // The merge window reaches TagDetectionTimeout beyond both ends. For example, with
                // first 10:00:00.000, last 10:00:02.000 and a 1000 ms timeout, any passive read of
                // the same id from 09:59:59.000 to 10:00:03.000 matches.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if another detection is a duplicate. Note that duplicates here are only detections
        /// that have been received from the exact same active device, i.e. not those simply detected one after another.
        /// </summary>
        /// <param name="detection">The detection to compare against.</param>
        public bool IsDuplicate(Detection detection) {
            // Two detections count as duplicates when they share the id, the wakeup counter and
            // the internal byte, which marks the same transmission arriving more than once. Marker
            // passings never count as duplicates.
            return (
                this is DetectionActive && detection is DetectionActive && !detection.IsMarkerPassing &&
                TransponderId == detection.TransponderId &&
                (this as DetectionActive).WakeupCounter == (detection as DetectionActive).WakeupCounter &&
                (this as DetectionActive).InternalActiveData == (detection as DetectionActive).InternalActiveData
            );
        }

        /// <summary>
        /// Register (or delete) a tag in this detection.
        /// </summary>
        /// <param name="tag">The tag instance to register. If null, resets the current tag.</param>
        public virtual void RegisterTag(Tag tag) {
            Tag = tag;
        }
        /// <summary>
        /// Registers the given detection paramerter in this one by simply merging the two. This is mainly executed when a ((DetectionActive)detection).IsDuplicate() has been spotted.
        /// </summary>
        /// <param name="detection">Duplicate detection to merge into this detection.</param>
        public virtual bool RegisterDetection(Detection detection) {
            // Transfer time and reader are always taken from the incoming detection, even when its
            // timestamp was already recorded.
            TransferTime = detection.TransferTime;
            m_Reader = detection.Reader;
            base.SetChangedFlag();
            // Timestamps in ChildDetections are used to skip detections already merged, so
            // HitCount is never counted twice for the same read time; the first merge adds this
            // detection's own time.
            if (ChildDetections.Count == 0)
                ChildDetections.Add(DetectionTime);
            if (!ChildDetections.Contains(detection.DetectionTime)) {
                ChildDetections.Add(detection.DetectionTime);
                HitCount += detection.HitCount;
                // FirstDetectionTime only ever moves earlier and DetectionTime only ever moves
                // later, so the merged span always grows.
                if (detection.FirstDetectionTime < FirstDetectionTime) {
                    FirstDetectionTime = detection.FirstDetectionTime;
                }
                if (detection.DetectionTime > DetectionTime) {
                    DetectionTime = detection.DetectionTime;
                    return true; // indicator whether to move this to the back of the detections list sorted by detectiontime
                }
            }
            return false;
        }
    }
}
