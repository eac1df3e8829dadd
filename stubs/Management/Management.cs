// Stand-in for WMI (System.Management), written from TagTool's calls: a Win32_PnPEntity query with "DeviceID LIKE" conditions
// is answered from the plugged-in stand-in devices listed in the file TAGTOOL_PNP_FILE, one "DeviceID|Name" a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class EnumerationOptions
    {
        public bool ReturnImmediately { get; set; }
    }

    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> m_Properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            m_Properties = properties;
        }

        public object GetPropertyValue(string propertyName)
        {
            return m_Properties[propertyName];
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> m_Objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_Objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string m_Query;

        /// <summary>
        /// Scope and options are ignored, unlike WMI.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString, EnumerationOptions options)
        {
            m_Query = queryString;
        }

        /// <summary>
        /// Each LIKE pattern ('\' escapes, % any run, _ any one character) is matched against the DeviceIDs of the list.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<Regex> patterns = new List<Regex>();
            foreach (Match m in Regex.Matches(m_Query, @"DeviceID LIKE '((?:[^'\\]|\\.)*)'", RegexOptions.IgnoreCase))
            {
                string like = Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1");
                patterns.Add(new Regex("^" + Regex.Escape(like).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase));
            }

            List<ManagementObject> objects = new List<ManagementObject>();
            string file = Environment.GetEnvironmentVariable("TAGTOOL_PNP_FILE");
            if (file != null && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split(new char[] { '|' }, 2);
                    // Any one matching LIKE pattern returns the device, whatever else the query
                    // says; WMI evaluates the whole query.
                    if (parts.Length == 2 && patterns.Exists(p => p.IsMatch(parts[0])))
                        objects.Add(new ManagementObject(new Dictionary<string, object> { { "DeviceID", parts[0] }, { "Name", parts[1] } }));
                }
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }
}
