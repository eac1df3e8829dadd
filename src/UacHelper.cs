using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TagTool
{
    public static class UacHelper
    {
        private const uint TOKEN_QUERY = 0x0008;
        private const int TokenElevation = 20;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Any failure, opening the token or querying it, reads as not elevated.
        /// </summary>
        public static bool IsProcessElevated
        {
            get
            {
                IntPtr token;
                if (!OpenProcessToken(Process.GetCurrentProcess().Handle, TOKEN_QUERY, out token))
                    return false;
                try
                {
                    int elevation;
                    int length;
                    // TokenElevation returns a single 32-bit flag, so an int of sizeof(int) = 4
                    // bytes receives it. Nonzero means elevated.
                    return GetTokenInformation(token, TokenElevation, out elevation, sizeof(int), out length) && elevation != 0;
                }
                finally
                {
                    CloseHandle(token);
                }
            }
        }

        public static void RunElevated(string exePath, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(exePath, arguments);
            start.UseShellExecute = true;
            start.Verb = "runas";
            // The "runas" verb needs UseShellExecute and shows the elevation prompt. Start returns
            // without waiting, and a declined prompt throws Win32Exception.
            Process.Start(start);
        }
    }
}
