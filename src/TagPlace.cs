using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

namespace TagTool
{
	public class TagPlace
	{
		/// <summary>
		/// Row index of the tray slot in the tray matrix layout grid.
		/// (row index starts at 0.)
		/// </summary>
		public int RowIndex
		{
			get;
			set;
		}
		
		/// <summary>
		/// Column index of the tray slot in the tray matrix layout grid.
		/// (column index starts at 0.)
		/// </summary>
		public int ColIndex
		{
			get;
			set;
		}
		
		/// <summary>
		/// Place index of the tray slot in the tray matrix.
		/// (place index starts at 0.)
		/// </summary>
		public int PlaceIndex
		{
			get;
			set;
		}
		
		/// <summary>
		/// Bib number assigned in tray scan matrix view.
		/// </summary>
		[XmlIgnore]
		public Participant BibNum
		{
			get;
			set;
		}

		public string BibNumber
		{
			get; set;
		}

		/// <summary>
		/// Tags detected at the tray slot.
		/// </summary>
		[XmlIgnore]
		public TagList Tags
		{
			get;
			set;
		}
		
		[XmlIgnore]
		public Tag Tag
		{
			get;
			set;
		}

		public string TransponderId
		{
			get;
			set;
		}
		
		/// <summary>
		/// The number of row antennas taken into account when decoding this slot.
		/// </summary>
		public int MaxConfidence
		{
			get;
			set;
		}
		
		/// <summary>
		/// Determines whether a tag has been decoded valid and may be assigned.
		/// </summary>
		public bool IsValid { get; set; }
		
		/// <summary>
		/// Determines whether a tag has been checked and the check was successful.
		/// </summary>
		public bool IsCheckPassed { get; set; }
		public bool IsReassigned { get; set; }
		#region Constructors

		public TagPlace()
		{
			Tags = new TagList();
		}

		public TagPlace(int rowIndex, int colIndex, int placeIndex) : this()
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			PlaceIndex = placeIndex;
		}
		#endregion

		public override string ToString()
		{
			return string.Format("P{0} (Row {1} / Col {2})", PlaceIndex + 1, RowIndex + 1, ColIndex + 1);
		}

		public void Reset()
		{
			MaxConfidence = 0;
			IsReassigned = false;
			IsValid = false;
			IsCheckPassed = false;
			Tag = null;
			TransponderId = null;
			Tags.Clear();
		}

		public void SetBibNum(Participant bibNum)
		{
			BibNum = bibNum;
			BibNumber = bibNum != null ? bibNum.ToString() : "";
		}

		/// <summary>
		/// Gathers the tags seen by both the row antenna and the column antenna of this slot, pass
		/// by pass. It can then assign the result to the slot or check it against the expected tag.
		/// </summary>
		public void GrabDetections(List<TrayAntenna> antennas, bool assign, bool check)
		{
			int expectedColDetectionCount =
				antennas.FindAll(e => e.ColIndex > 0 && e.Pass == 0).Count;
			int expectedRowDetectionCount =
				antennas.FindAll(e => e.RowIndex > 0 && e.Pass == 0).Count;

			// Antenna indices start at 1 while slot indices start at 0. The row and column lists
			// are paired by position and must have equal length.
			List<TrayAntenna> rowAntennas = antennas.FindAll(e => e.RowIndex == RowIndex + 1),
				colAntennas = antennas.FindAll(e => e.ColIndex == ColIndex + 1);

			int antCount = rowAntennas.Count;

			TagList tags = new TagList();

			for (int i = 0; i < antCount; i++)
			{
				if (rowAntennas[i].IsValid && colAntennas[i].IsValid)
				{
					List<Tag> rowTags = rowAntennas[i].Detections.ConvertAll(d => d.Tag),
						colTags = colAntennas[i].Detections.ConvertAll(d => d.Tag);

					int rowCount = rowTags.Count, colCount = colTags.Count;
					tags.AddRange(rowTags.FindAll(t => colTags.Contains(t)));
				}
			}


			// An empty list counts as a single tag, so callers must check Count separately.
			bool onlyOneTagFound = tags.Count == 0 || tags.TrueForAll(t => t == tags[0]);

			if (assign)
			{
				Reset();
				this.MaxConfidence = antCount;
				this.Tags.AddRange(tags);
				
				Dbg.Log(Dbg.Level.Detail, this, string.Format("Place {0}: {1}", PlaceIndex, String.Join(",", tags.ConvertAll(e => e.Id).ToArray())));
				
				// A slot without a bib is always valid, with an empty TransponderId if nothing was
				// seen. A slot with a bib needs exactly one distinct tag.
				if (BibNum == null || (tags.Count > 0 && onlyOneTagFound))
				{
					this.IsValid = true;
					this.TransponderId = tags.Count > 0 ? tags[0].Id : "";
					Dbg.Log(Dbg.Level.Detail, this, "Assigning " + TransponderId);
				}
			}
			
			if (check)
			{
				if (this.Tag != null)
				{
					// The check passes only when exactly the expected tag is seen, or when nothing
					// is seen and no tag is expected.
					IsValid = onlyOneTagFound && tags.Count > 0 && this.Tag == tags[0];
				}
				else
				{
					IsValid = onlyOneTagFound && (tags.Count == 0);
				}
				IsCheckPassed = IsValid;
			}
		}
	}
}
