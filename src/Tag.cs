/*
 * Represents one transponder with its id, order id, tray position, assigned participant and
 * received detections. RegisterDetection accumulates detections and tracks the newest one, which
 * IsDetecting and IsRecentlyTransferred read. AssignBibNumber keeps a one-to-one link between tag
 * and participant by clearing the previous partner on either side. The id-based constructors run
 * it at once through the Manager's participant list.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace TagTool
{
	public class Tag : SettingsBase
	{
		protected DetectionList m_Detections;

		#region Control fields
		[XmlIgnore]
		[Browsable( false )]
		public Manager Manager {
			get;
			set;
		}
		
		[Browsable(false)]
		public TrayScanInfo TrayInfo
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public DetectionList Detections
		{
			get { return m_Detections; }
		}
		#endregion
		#region Details
		
		[Category( "  Details" )]
		[DisplayName("Transponder ID")]
		public string Id {
			get;
			set;
		}

		[Category("  Details")]
		[DisplayName("Order ID")]
		public string OrderId
		{
			get;
			set;
		}
		#endregion

		#region Tray Scan

		[Category( "Tray Scan" )]
		[DisplayName("Parent Tray")]
		public Tray ParentTray {
			get;
			set;
		}

		[Category("Tray Scan")]
		[DisplayName("Tray Position")]
		public TagPlace TrayPlace
		{
			get;
			set;
		}
		#endregion
		#region Assignment

		[Category("Assignment")]
		[DisplayName("Participant")]
		public Participant Participant
		{
			get;
			set;
		}

		[Browsable(false)]
		public int BibNumInt
		{
			// 0 here, and null from Bib, mean no participant is assigned.
			get { return Participant != null ? Participant.Bib : 0; }
		}

		[Browsable(false)]
		public string Bib
		{
			get { return Participant != null ? Convert.ToString(Participant.Bib) : null; }
		}

		[Browsable(false)]
		public int Index
		{
			get;
			set;
		}
		#endregion
		#region Detection

		[XmlIgnore]
		[Category(" Detection")] 
		[DisplayName("Last Seen")]
		public Detection LatestDetection {
			get;
			set;
		}
		
		[Category(" Detection")]
		[DisplayName("Currently Detecting")]
		public bool IsDetecting {
			get { return LatestDetection != null && LatestDetection.IsDetecting; }
		}
		
		[Browsable(false)]
		public bool IsRecentlyTransferred {
			get { return LatestDetection != null && LatestDetection.IsRecentlyTransferred; }
		}

		[Category(" Detection")]
		[DisplayName("Total Detections")]
		public int TotalHitCount
		{
			get
			{
				// Sums hit counts across all stored detections; the result is 0 with none.
				if (m_Detections == null) return 0;

				int count = 0;
				foreach (Detection detection in m_Detections)
				{
					count += detection.HitCount;
				}
				return count;
			}
		}

		[Browsable(false)]
		public bool IsFromReader
		{
			get; set;
		}

		[Browsable(false)]
		public bool IsFromFile
		{
			get;
			set;
		}
		#endregion

		public Tag()
		{
			m_Detections = new DetectionList();
			TrayInfo = new TrayScanInfo();
		}

		public Tag(Manager manager, string id)
			: this()
		{
			Manager = manager;
			Id = id;
			AssignBibNumber();
		}

		public Tag(Manager manager, string id, string orderId)
			: this(manager, id)
		{
			OrderId = orderId;
		}

		public void RegisterDetection(Detection detection)
		{
			if (detection == null) return;
			detection.RegisterTag(this);
			// A detection equal to a stored one is not added again, but it can still become
			// LatestDetection. On equal times the later call wins.
			if (m_Detections.FindEqual(detection) == null) m_Detections.Add(detection);
			if (LatestDetection == null || (detection.DetectionTime >= LatestDetection.DetectionTime)) LatestDetection = detection;
			IsFromReader = true;
			SetChangedFlag();
		}

		public bool AssignBibNumber()
		{
			// Returns false without a manager or id. Otherwise it looks up the participant by
			// transponder id, and a null result unassigns the tag.
			return Manager != null && Id != null && AssignBibNumber(Manager.Participants.Find(Id));
		}

		public bool AssignBibNumber(Participant newBibNum)
		{
			// Releases the previously assigned participant when the assignment changes.
			if (this.Participant != null && this.Participant != newBibNum) this.Participant.SetTransponderId(null);
			if (newBibNum != null && newBibNum.TransponderId != Id)
			{
				// If the new participant holds a different transponder id, that participant's
				// current tag is unassigned first, so no participant stays linked to two tags.
				if (newBibNum.Tag != null) newBibNum.Tag.AssignBibNumber(null);
			}

			this.Participant = newBibNum;
			if (newBibNum != null) newBibNum.SetTransponderId(Id);
			SetChangedFlag();
			return Participant != null;
		}

		public static string GetPrefix(string transponderId)
		{
			// Only 7-character ids have a prefix, made of their first five characters. Anything
			// else, including null, gives an empty string.
			if (transponderId == null || transponderId.Length != 7) return "";
			return transponderId.Substring(0, 5);
		}
	}
}
