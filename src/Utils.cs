using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace TagTool
{
    public static class Utils
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        /// <summary>
        /// The first IPv4 address of this computer's name.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            // Addresses come in the order DNS gives them; a host with only IPv6 addresses throws.
            foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                    return address.ToString();
            }
            throw new Exception("No IPv4 address found.");
        }

        /// <summary>
        /// Cuts count characters from the end, e.g. "12h" with 1 gives "12".
        /// </summary>
        public static string RemoveEnd(string s, int count)
        {
            // Count must lie between 0 and the length; more, or a negative count, throws.
            return s.Substring(0, s.Length - count);
        }

        /// <summary>
        /// Max comes before min; if min exceeds max, min wins, e.g. Limit(5, 0, 10) gives 10.
        /// </summary>
        public static int Limit(int value, int max, int min)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Reads the first number in the text, e.g. 5 from "COM5"; gives 0 and false if there is none.
        /// </summary>
        public static bool ExtractInt(string s, out int value)
        {
            // Digits beyond the int range, as in "COM99999999999", also give 0 and false.
            return int.TryParse(Regex.Match(s, @"\d+").Value, out value);
        }

        public static string[] GetBrowsablePropertyNames(Type type)
        {
            List<string> names = new List<string>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type, new Attribute[] { BrowsableAttribute.Yes }))
                names.Add(property.Name);
            return names.ToArray();
        }

        public static string BytesToHexString(byte[] bytes, string separator)
        {
            return BitConverter.ToString(bytes).Replace("-", separator);
        }

        public static uint SimpleSum(byte[] data)
        {
            // The sum passes uint.MaxValue and wraps only after 16,843,009 bytes of 0xFF; e.g. {1,
            // 2, 255} gives 258.
            uint sum = 0;
            foreach (byte b in data)
                sum += b;
            return sum;
        }

        /// <summary>
        /// The [Description] of an enum value, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // Flag combinations and undefined values have no field of that name, so they give
            // their ToString text.
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = (field == null) ? null : Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            return (description != null) ? description.Description : value.ToString();
        }

        /// <summary>
        /// Whether the foreground window belongs to this process.
        /// </summary>
        public static bool IsApplicationFocused()
        {
            uint processId;
            GetWindowThreadProcessId(GetForegroundWindow(), out processId);
            return processId == Process.GetCurrentProcess().Id;
        }

        public static string GetActiveWindowTitle()
        {
            // Titles longer than 255 characters are cut, as the capacity includes the terminating
            // null.
            StringBuilder text = new StringBuilder(256);
            GetWindowText(GetForegroundWindow(), text, text.Capacity);
            return text.ToString();
        }
    }
}
