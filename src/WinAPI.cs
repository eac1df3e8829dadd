using System;
using System.Runtime.InteropServices;

namespace TagTool
{
    public static class WinAPI
    {
        /// <summary>
        /// Sent here, a message reaches every top-level window.
        /// </summary>
        public static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;

        /// <summary>
        /// Every process gets the same id for the same string.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
