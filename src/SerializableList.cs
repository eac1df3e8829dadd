using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BrightIdeasSoftware;

namespace TagTool
{
    /// <summary>
    /// A list stored as XML, with the concrete item types passed as extra types, that can also
    /// import delimited text.
    /// </summary>
    public abstract class SerializableList<T> : List<T>
    {
        public SerializableList()
        {
        }

        public SerializableList(IEnumerable<T> collection) : base(collection)
        {
        }

        public virtual void LoadDefaults()
        {
        }

        /// <summary>
        /// Adds one item from a text row, its values in the order of the column ids.
        /// </summary>
        protected abstract void AddItemFromData(string[] mappedItems);

        public List<T> ToList()
        {
            return new List<T>(this);
        }

        public void Save(string filename, params Type[] extraTypes)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(GetType(), extraTypes).Serialize(stream, this);
                File.WriteAllBytes(filename, stream.ToArray());
            }
        }

        /// <summary>
        /// A missing file gives a new list. LoadDefaults runs whenever the loaded list is empty.
        /// </summary>
        public static object Load(Type listType, string filename, params Type[] extraTypes)
        {
            try
            {
                SerializableList<T> list;
                if (File.Exists(filename))
                {
                    using (FileStream stream = File.OpenRead(filename))
                        list = (SerializableList<T>)new XmlSerializer(listType, extraTypes).Deserialize(stream);
                }
                else
                    list = (SerializableList<T>)Activator.CreateInstance(listType);

                if (list.Count == 0)
                    list.LoadDefaults();
                return list;
            }
            catch (Exception e)
            {
                throw new Exception("Could not load " + filename + ".", e);
            }
        }

        /// <summary>
        /// Reads the file as ANSI unless a byte order mark names another encoding.
        /// </summary>
        public void LoadFromFile(string fileName, string[] columnIds, int n, List<OLVColumn> columns, bool clearExisting, bool overrideExisting)
        {
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default, true))
                LoadFromString(reader.ReadToEnd(), columnIds, n, columns, clearExisting, overrideExisting);
        }

        /// <summary>
        /// Imports lines of values separated by tab, semicolon or comma. The first line is a header
        /// if it names one of the first n columns, by id or by the grid column's text; otherwise the
        /// values are in the order of the visible grid columns (or of columnIds without columns).
        /// Lines without all of the first n columns are skipped. A row whose first value repeats an
        /// earlier row's replaces that item with overrideExisting, else it is dropped.
        /// </summary>
        public void LoadFromString(string data, string[] columnIds, int n, List<OLVColumn> columns, bool clearExisting, bool overrideExisting)
        {
            char[] quotes = { '"' };
            string[] texts = (string[])columnIds.Clone();
            int[] order = new int[columnIds.Length];
            for (int i = 0; i < columnIds.Length; i++)
            {
                order[i] = i;
                OLVColumn column = (columns == null) ? null : columns.Find((c) => Convert.ToString(c.Tag) == columnIds[i]);
                if (column != null)
                {
                    texts[i] = column.Text;
                    order[i] = column.IsVisible ? columns.FindAll((c) => c.IsVisible && c.DisplayIndex < column.DisplayIndex).Count : -1;
                }
            }

            if (clearExisting)
                Clear();

            int[] indexes = null;
            Dictionary<string, T> added = new Dictionary<string, T>();
            foreach (string line in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] items = line.Split('\t', ';', ',');
                for (int i = 0; i < items.Length; i++)
                    items[i] = items[i].Trim(quotes);

                if (indexes == null)
                {
                    indexes = new int[columnIds.Length];
                    bool isHeader = false;
                    for (int i = 0; i < columnIds.Length; i++)
                    {
                        indexes[i] = Array.FindIndex(items, (e) => e.Equals(columnIds[i], StringComparison.OrdinalIgnoreCase) || e.Equals(texts[i], StringComparison.OrdinalIgnoreCase));
                        isHeader |= (i < n && indexes[i] != -1);
                    }
                    if (isHeader)
                        continue;
                    indexes = order;
                }

                if (items.Length < n || Array.FindIndex(indexes, 0, n, (index) => items.Length <= index) != -1)
                    continue;

                string[] mappedItems = new string[columnIds.Length];
                for (int i = 0; i < columnIds.Length; i++)
                    mappedItems[i] = (indexes[i] > -1 && indexes[i] < items.Length) ? items[indexes[i]] : "";

                int count = Count;
                AddItemFromData(mappedItems);
                if (Count > count)
                {
                    T item = this[Count - 1];
                    T previous;
                    if (added.TryGetValue(mappedItems[0], out previous))
                    {
                        RemoveAt(Count - 1);
                        if (!overrideExisting)
                            continue;
                        this[IndexOf(previous)] = item;
                    }
                    added[mappedItems[0]] = item;
                }
            }
        }
    }
}
