using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TagTool
{
    public static class EmbeddedAssembly
    {
        private static Dictionary<string, Assembly> m_Assemblies = new Dictionary<string, Assembly>();
        private static string m_NativePath = Path.Combine(Path.GetTempPath(), "TagTool");

        /// <summary>
        /// Loads an embedded resource by name. A managed assembly is kept for Get, and a native DLL
        /// is written to a temp folder put on PATH. A missing resource throws
        /// FileNotFoundException.
        /// </summary>
        public static void Load(string dllName)
        {
            byte[] data;
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(dllName))
            {
                if (stream == null)
                    throw new FileNotFoundException("Embedded resource not found", dllName);
                data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
            }

            try
            {
                Assembly assembly = Assembly.Load(data);
                m_Assemblies[assembly.FullName] = assembly;
            }
            catch (BadImageFormatException)
            {
                // Native DLLs are written to disk, into a folder that DllImport searches through PATH.
                string path = Path.Combine(m_NativePath, dllName);
                Directory.CreateDirectory(m_NativePath);
                // Rewritten only when the bytes differ, so an unchanged copy already on disk is
                // left alone.
                if (!File.Exists(path) || !File.ReadAllBytes(path).SequenceEqual(data))
                    File.WriteAllBytes(path, data);
                string searchPath = Environment.GetEnvironmentVariable("PATH");
                if (!searchPath.Split(Path.PathSeparator).Contains(m_NativePath))
                    Environment.SetEnvironmentVariable("PATH", m_NativePath + Path.PathSeparator + searchPath);
            }
        }

        /// <summary>
        /// Returns null for any name Load never stored.
        /// </summary>
        public static Assembly Get(string assemblyFullName)
        {
            Assembly assembly;
            return m_Assemblies.TryGetValue(assemblyFullName, out assembly) ? assembly : null;
        }
    }
}
