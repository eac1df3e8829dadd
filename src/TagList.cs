/*
 * Holds tags and saves and loads them through the shared list serializer, with the active and
 * passive subtypes as known types. It also imports plain tag lists in which each row gives one
 * transponder id, and offers lookups by id.
 */
using System;
using System.Collections.Generic;
using BrightIdeasSoftware;

namespace TagTool
{
	[Serializable]
	public class TagList : SerializableList<Tag>
	{
		private static Type[] KNOWN_TYPES = {
			typeof(TagActive),
			typeof(TagPassive)
		};

		private static string[] COLUMN_IDS = {
			"transponderId"
		};

		protected Manager m_Manager;

		public TagList()
			: base()
		{
		}

		public TagList(Manager manager)
			: this()
		{
			m_Manager = manager;
		}

		/*** Searching ***/
		public Tag Find(string transponderId)
		{
			// Exact string comparison; returns the first match or null.
			return this.Find(e => e.Id == transponderId);
		}

		public Tag Find(Detection detection)
		{
			return this.Find(e => e.Id == detection.TransponderId);
		}

		public bool Contains(string transponderId)
		{
			return this.Exists(e => e.Id == transponderId);
		}

		/*** IO ***/

		public void ResetChangedFlags()
		{
			foreach (Tag tag in this)
			{
				tag.ResetChangedFlag();
			}
		}

		public virtual void Save(String filename)
		{
			base.Save(filename, KNOWN_TYPES);
		}

		public static TagList Load(String filename, Manager manager)
		{
			TagList tags = Load(typeof(TagList), filename, KNOWN_TYPES) as TagList;
			tags.m_Manager = manager;
			// Reattaches the manager to each loaded tag, because Tag excludes it from XML.
			foreach (Tag tag in tags) tag.Manager = manager;
			return tags;
		}
		
		public void LoadFromFile(string fileName, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
			base.LoadFromFile(fileName, COLUMN_IDS, 1, columns, clearExisting, overrideExisting);
		}

		public void LoadFromString(String data, List<OLVColumn> columns = null, bool clearExisting = true, bool overrideExisting = true)
		{
			base.LoadFromString(data, COLUMN_IDS, 1, columns, clearExisting, overrideExisting);
		}
		
		protected override void AddItemFromData(string[] mappedItems)
		{
			// Rows with an empty or missing first column are skipped. The others become plain Tag
			// objects marked IsFromFile, whose constructor assigns a matching participant at once.
			if (mappedItems.Length == 0 || String.IsNullOrEmpty(mappedItems[0])) return;
			Tag tag = new Tag(m_Manager, mappedItems[0]);
			tag.IsFromFile = true;
			this.Add(tag);
		}
	}
}
