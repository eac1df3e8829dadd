/*
 * Keeps the list of bib numbers paired with tag IDs, loaded from the list's serialized form or
 * parsed from delimited text, and groups consecutive numbers into ranges. Load, LoadFromString and
 * LoadFromFile (through LoadFromString) end by calling UpdateRanges, which sorts a copy and links
 * each BibNum to its BibNumRange. Range is excluded from XML, so it only exists after that
 * rebuild. Lookups search by tag ID, case-insensitively, or by number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BrightIdeasSoftware;
using System.Linq;

namespace TagTool
{
	public class ChipFile : SerializableList<BibNum>
	{
		/// <summary>
		/// Handed to the base Save and Load as the extra types the serializer must know about.
		/// </summary>
		private static Type[] KNOWN_TYPES = { typeof(BibNum) };
		public Manager m_Manager = null;
		private Encoding m_Encoding;

		public BibNumRange[] Ranges { get; set; }

		/// <summary>
		/// Splitting on either CR or LF with empty entries removed keeps CRLF endings from
		/// producing blank rows.
		/// </summary>
		protected char[] LINE_SEP = new char[] { '\r', '\n' };
		/// <summary>
		/// Tab, semicolon and comma all separate cells, and quotes are only trimmed afterwards, so
		/// a quoted value containing a comma is split into two cells.
		/// </summary>
		protected char[] ITEM_SEP = new char[] { '\t', ';', ',' };
		
		public ChipFile() : base()
		{
            m_Encoding = Encoding.Default;
		}
		public ChipFile(Manager manager) : this()
		{
			m_Manager = manager;
		}
		/// <summary>
		/// BibNum is a class, so the copy holds the same objects as the source, and UpdateRanges
		/// relies on this to set Range on the originals.
		/// </summary>
		public ChipFile(ChipFile chipFile) : this(chipFile.m_Manager)
		{
			this.AddRange(chipFile);
		}

		public virtual void Save(string filename)
		{
			Save(filename, KNOWN_TYPES);
		}
		public static ChipFile Load(string filename, Manager manager)
		{
			ChipFile ret = (SerializableList<BibNum>.Load(typeof(ChipFile), filename, KNOWN_TYPES) as ChipFile);
			ret.m_Manager = manager;
			ret.UpdateRanges();
			return ret;
		}

		/// <summary>
		/// Consecutive numbers share a range: sorted numbers 1, 2, 3, 7, 8 give two ranges, 1-3 and
		/// 7-8. A duplicate number differs by 0, so it joins the current range.
		/// </summary>
		public void UpdateRanges()
		{
			// Sorting a copy leaves this list in its own order.
			ChipFile tempBibNums = new ChipFile(this);
			tempBibNums.Sort();

			List<BibNumRange> ranges = new List<BibNumRange>();
			BibNumRange tempBRange = null;
			foreach(var bibNum in tempBibNums)
			{
				if(tempBRange == null ||
					bibNum.Number - tempBRange[tempBRange.Count - 1].Number > 1)
				{
					tempBRange = new BibNumRange();
					ranges.Add(tempBRange);
				}

				tempBRange.Add(bibNum);
				bibNum.Range = tempBRange;
			}
			Ranges = ranges.ToArray();
		}


		/// <summary>
		/// Cell text is matched against header names to find the bib, tag, name and group columns.
		/// A row whose bib number already exists is updated only when overrideExisting is set;
		/// otherwise a new BibNum is added.
		/// </summary>
		public void LoadFromString(string data, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
			string[] colIds = { "bibNum", "tagId", "name", "group" };

			int[] colIndexOrder = { 0, 1, 2, 3 };

			List<string> colText = new List<string>(colIds);
			int[] indexes = { -1, -1, -1, -1 };

			// When a grid column's Tag matches an ID, its caption becomes the expected header
			// text, and its DisplayIndex becomes the fallback position used when the file has no
			// header.
			if(columns != null)
			{
				for(int i = 0; i < colIds.Length; i++)
				{
					OLVColumn col = columns.Find((c) => { return Convert.ToString(c.Tag) == colIds[i]; });
					if(col != null)
					{
						colText[i] = col.Text;
						colIndexOrder[i] = col.DisplayIndex;
					}
				}
			}
			
			if(clearExisting)
				Clear();

			string[] lines = data.Split(LINE_SEP, StringSplitOptions.RemoveEmptyEntries);
			bool isHeader = true;
			foreach(string line in lines)
			{
				char[] ch = { '"' };
				string[] items = line.Split(ITEM_SEP);
				if(isHeader)
				{
					isHeader = false;
					for(int i = 0; i < items.Length; i++)
					{
						int index = colText.IndexOf(items[i].Trim(ch));
						if(index > -1)
						{
							indexes[index] = i;
						}
					}
					//if these are both still -1 then we didn't match the header text and we probably have no header
					if(indexes[0] != -1 || indexes[1] != -1)
						continue;
					else
						indexes = colIndexOrder;
				}

				// When only the tag column was found, indexes[0] is -1, vals[0] stays empty, and
				// TryParse then rejects the row.
				if(items.Length < 2 || items.Length <= indexes[0] || items.Length <= indexes[1])
					continue;

				string[] vals = { "", "", "", "" };
				for(int i = 0; i < indexes.Length; i++)
				{
					if(indexes[i] > -1 && items.Length > indexes[i])
					{
						vals[i] = items[indexes[i]].Trim(ch);
					}
				}

                int tRN;
                if(int.TryParse(vals[0], out tRN)) {
                    BibNum bn = Find(tRN);
                    if(bn != null) {
                        if(overrideExisting) {
                            bn.TagId = vals[1];
                            bn.Name = vals[2];
                            bn.Group = vals[3];
                        }
                    }
                    else
                        Add(new BibNum(vals[1], tRN, vals[2], vals[3]));
                }
			}

			UpdateRanges();
		}
		public void LoadFromFile(string fileName, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
            // If the file starts with a byte-order mark, that encoding is used; without one, text
            // is read with Encoding.Default.
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default, true))
            {
                try
                {
                    reader.Peek();
					Encoding encoding = reader.CurrentEncoding;
                    string data = reader.ReadToEnd();
                    LoadFromString(data, columns, clearExisting, overrideExisting);
                }
                finally
                {
                    reader.Close();
                }
            }
		}

		public BibNum Find(string tagId)
		{
			return Find((e) =>
			{
				return e.IsMatch(tagId);
			});
		}
		public BibNum Find(Tag tag)
		{
			return Find((e) =>
			{
				return e.IsMatch(tag.Id);
			});
		}
		public BibNum Find(int bibNum)
		{
			return Find((e) =>
			{
				return e.Number == bibNum;
			});
		}

		/// <summary>
		/// Orders by Number ascending; UpdateRanges needs this order to detect gaps.
		/// </summary>
		public void Sort()
		{
			Sort(delegate(BibNum sn1, BibNum sn2) { return sn1.Number.CompareTo(sn2.Number); });
		}
	}

	[Serializable]
	public class BibNum
	{
		public string TagId { get; set; }
		public int Number { get; set; }
		public string Name { get; set; }
		public string Group { get; set; }

		[XmlIgnore]
		public BibNumRange Range { get; set; }

		public BibNum() { }
        public BibNum(string tagId, int number, string name = null, string group = null)
        {
			TagId = tagId;
            Number = number;
			Name = name;
			Group = group;
        }

		public override string ToString()
		{
			return Convert.ToString(Number);
		}


		/// <summary>
		/// Ordinal, case-insensitive comparison, so "ab12" matches "AB12".
		/// </summary>
		public bool IsMatch(string tagId)
		{
			return tagId.Equals(TagId, StringComparison.OrdinalIgnoreCase);
		}
		public bool IsMatch(Tag tag)
		{
			return IsMatch(tag.Id);
		}
	}
}
