/*
 * Holds participants, saves and loads them through the shared list serializer, and imports them
 * from column data. It also groups them into ranges of consecutive bib numbers. After XML loading
 * or string import, UpdateRanges rebuilds the BibNumRange groups and sets each participant's
 * Range. Lookups by transponder id, tag or bib return the first match or null.
 */
using System;
using System.Collections.Generic;

using BrightIdeasSoftware;
using System.Text;

namespace TagTool
{
	public class ParticipantList : SerializableList<Participant>
	{
		private static Type[] KNOWN_TYPES = {
			typeof(Participant)
		};

		/// <summary>
		/// The order must match the indices read in AddItemFromData: bib is column 0, transponder
		/// id is column 1, then come the four free fields.
		/// </summary>
		private static string[] COLUMN_IDS = {
			"bib", 
			"transponderId", 
			"field1", 
			"field2", 
			"field3", 
			"field4" 
		};

		public Manager m_Manager;
		private Encoding m_Encoding;

		public BibNumRange[] Ranges
		{
			get;
			set;
		}
		
		public ParticipantList()
		{
			m_Encoding = Encoding.Default;
		}

		public ParticipantList(Manager manager)
			: this()
		{
			m_Manager = manager;
		}

		public ParticipantList(ParticipantList participants)
			: this(participants.m_Manager)
		{
			this.AddRange(participants);
		}

		public void ResetChangedFlags()
		{
			foreach (Participant participant in this)
			{
				participant.ResetChangedFlag();
			}
		}

		public virtual void Save(string filename)
		{
			base.Save(filename, KNOWN_TYPES);
		}

		public static ParticipantList Load(string filename, Manager manager)
		{
			ParticipantList pl = Load(typeof(ParticipantList), filename, KNOWN_TYPES) as ParticipantList;
			pl.m_Manager = manager;
			// The manager is reattached to the list and to every loaded participant before the
			// ranges are rebuilt.
			foreach (Participant participant in pl) participant.Manager = manager;
			pl.UpdateRanges();
			return pl;
		}

		public void UpdateRanges()
		{
			// Sorts a copy so the list's own order is kept. The copy shares the same participant
			// objects, so Range is set on the originals. Example: bibs 3,1,2,7,8 give ranges
			// [1,2,3] and [7,8]. A repeated bib has a gap of 0 and stays in the current range, and
			// an empty list gives an empty array.
			ParticipantList pl2 = new ParticipantList(this);
			pl2.Sort();
			List<BibNumRange> ranges = new List<BibNumRange>();
			BibNumRange range = null;
			foreach (Participant participant in pl2)
			{
				if ((range == null) || (participant.Bib - range[range.Count - 1].Bib > 1))
				{
					range = new BibNumRange();
					ranges.Add(range);
				}
				range.Add(participant);
				participant.Range = range;
			}
			Ranges = ranges.ToArray();
		}

		protected override void AddItemFromData(string[] mappedItems)
		{
			int bib = 0;
			// Rows whose first column is not an integer are skipped without notice.
			if (Int32.TryParse(mappedItems[0], out bib))
			{
				this.Add(new Participant(m_Manager, mappedItems[1], bib, mappedItems[2], mappedItems[3], mappedItems[4], mappedItems[5]));
			}
		}

		public void LoadFromFile(string fileName, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
			base.LoadFromFile(fileName, COLUMN_IDS, 2, columns, clearExisting, overrideExisting);
		}

		public void LoadFromString(String data, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
			base.LoadFromString(data, COLUMN_IDS, 2, columns, clearExisting, overrideExisting);
			UpdateRanges();
		}

		/*** Searching ***/

		public Participant Find(string transponderId)
		{
			// Returns the first participant that matches, or null if none does.
			return this.Find(e => e.IsMatch(transponderId));
		}

		public Participant Find(Tag tag)
		{
			return this.Find(e => e.IsMatch(tag.Id));
		}

		public Participant Find(int bibNum)
		{
			return this.Find(e => e.Bib == bibNum);
		}

		/*** Sorting ***/

		public void Sort()
		{
			// Orders by bib number, ascending.
			this.Sort((sn1, sn2) => sn1.Bib.CompareTo(sn2.Bib));
		}
	}
}
