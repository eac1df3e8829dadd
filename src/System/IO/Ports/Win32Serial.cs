using System;
using System.Runtime.InteropServices;

namespace System.IO.Ports
{
    /// <summary>
    /// Wrapper over a Win32 serial port handle. Handle is INVALID_HANDLE_VALUE while closed.
    /// </summary>
    internal class Win32Com
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        private static readonly IntPtr INVALID_HANDLE_VALUE = (IntPtr)(-1);

        private IntPtr m_Handle = INVALID_HANDLE_VALUE;

        public IntPtr Handle { get { return m_Handle; } }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReadFile(IntPtr file, byte[] buffer, uint numberOfBytesToRead, out uint numberOfBytesRead, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(IntPtr file, byte[] buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool PurgeComm(IntPtr file, uint flags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CancelIo(IntPtr file);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public bool Open(string path, bool overlapped)
        {
            // Share mode 0 opens the port exclusively, so a port already open elsewhere fails
            // here.
            m_Handle = CreateFile(path, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, overlapped ? FILE_FLAG_OVERLAPPED : 0, IntPtr.Zero);
            return m_Handle != INVALID_HANDLE_VALUE;
        }

        public bool Read(byte[] buf, uint count, out uint read, IntPtr overlapped)
        {
            return ReadFile(m_Handle, buf, count, out read, overlapped);
        }

        public bool Write(byte[] buf, uint count, out uint written)
        {
            return WriteFile(m_Handle, buf, count, out written, IntPtr.Zero);
        }

        public bool Purge(uint flags)
        {
            return PurgeComm(m_Handle, flags);
        }

        public void Cancel()
        {
            CancelIo(m_Handle);
        }

        public void Close()
        {
            CloseHandle(m_Handle);
            // Reset so Handle reports the closed state.
            m_Handle = INVALID_HANDLE_VALUE;
        }
    }

    /// <summary>
    /// Builds a DCB from the port settings and applies it with SetCommState.
    /// </summary>
    internal class Win32DCB
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct DCB
        {
            public int DCBlength;
            public uint BaudRate;
            public uint Flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        private DCB m_Dcb;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCommState(IntPtr file, ref DCB dcb);

        public void Build(ComPort port)
        {
            // RequestToSendXOnXOff turns on both kinds: CTS output flow with fRtsControl 2, and
            // XON/XOFF in both directions. RtsEnable only sets fRtsControl 1 when RTS handshaking
            // is off. DtrEnable sets fDtrControl 1.
            bool xon = port.Handshake == Handshake.XOnXOff || port.Handshake == Handshake.RequestToSendXOnXOff;
            bool rts = port.Handshake == Handshake.RequestToSend || port.Handshake == Handshake.RequestToSendXOnXOff;
            m_Dcb = new DCB();
            // DCBlength must hold the size of the struct.
            m_Dcb.DCBlength = Marshal.SizeOf(typeof(DCB));
            m_Dcb.BaudRate = (uint)port.BaudRate;
            // Bit fields: fBinary 0, fParity 1, fOutxCtsFlow 2, fDtrControl 4-5, fOutX 8, fInX 9, fRtsControl 12-13.
            m_Dcb.Flags = 1u
                | (port.Parity != Parity.None ? 1u << 1 : 0u)
                | (rts ? 1u << 2 : 0u)
                | (port.DtrEnable ? 1u << 4 : 0u)
                | (xon ? 3u << 8 : 0u)
                | ((rts ? 2u : port.RtsEnable ? 1u : 0u) << 12);
            // Both limits are a quarter of the read buffer, for example 4096 bytes gives 1024.
            m_Dcb.XonLim = (ushort)(port.ReadBufferSize / 4);
            m_Dcb.XoffLim = (ushort)(port.ReadBufferSize / 4);
            m_Dcb.ByteSize = (byte)port.DataBits;
            // The Parity enum values serve as the DCB codes directly, None 0 through Space 4.
            m_Dcb.Parity = (byte)port.Parity;
            // DCB codes are 0 for one stop bit, 1 for one and a half, 2 for two. StopBits.None
            // also maps to 0.
            m_Dcb.StopBits = (byte)(port.StopBits == StopBits.Two ? 2 : port.StopBits == StopBits.OnePointFive ? 1 : 0);
            m_Dcb.XonChar = 0x11;
            m_Dcb.XoffChar = 0x13;
        }

        public bool Set(IntPtr handle)
        {
            return SetCommState(handle, ref m_Dcb);
        }
    }

    /// <summary>
    /// ClearCommError resets the port's error state and refreshes the queue counts. Ready is the
    /// input queue byte count as of the last Clear, and 0 before any.
    /// </summary>
    internal class Win32Status
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct COMSTAT
        {
            public uint Flags;
            public uint cbInQue;
            public uint cbOutQue;
        }

        private COMSTAT m_Stat;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ClearCommError(IntPtr file, out uint errors, out COMSTAT stat);

        public int Ready { get { return (int)m_Stat.cbInQue; } }

        public bool Clear(IntPtr handle)
        {
            uint errors;
            return ClearCommError(handle, out errors, out m_Stat);
        }
    }

    internal class Win32Props
    {
        // COMMPROP, 64 bytes; nothing reads its fields.
        private byte[] m_Props = new byte[64];

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetupComm(IntPtr file, uint inQueue, uint outQueue);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetCommProperties(IntPtr file, byte[] commProp);

        /// <summary>
        /// The sizes go to the driver as input and output queue sizes in bytes.
        /// </summary>
        public bool Set(IntPtr handle, uint readBufSize, uint writeBufSize)
        {
            return SetupComm(handle, readBufSize, writeBufSize);
        }

        public bool Get(IntPtr handle)
        {
            return GetCommProperties(handle, m_Props);
        }
    }

    /// <summary>
    /// WriteTotalTimeoutMultiplier has no property and always stays 0, as does any field not set
    /// before Set.
    /// </summary>
    internal class Win32Tmout
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct COMMTIMEOUTS
        {
            public uint ReadIntervalTimeout;
            public uint ReadTotalTimeoutMultiplier;
            public uint ReadTotalTimeoutConstant;
            public uint WriteTotalTimeoutMultiplier;
            public uint WriteTotalTimeoutConstant;
        }

        private COMMTIMEOUTS m_Tmout;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCommTimeouts(IntPtr file, ref COMMTIMEOUTS timeouts);

        public uint ReadInterval { get { return m_Tmout.ReadIntervalTimeout; } set { m_Tmout.ReadIntervalTimeout = value; } }
        public uint ReadMultiplier { get { return m_Tmout.ReadTotalTimeoutMultiplier; } set { m_Tmout.ReadTotalTimeoutMultiplier = value; } }
        public uint ReadConstant { get { return m_Tmout.ReadTotalTimeoutConstant; } set { m_Tmout.ReadTotalTimeoutConstant = value; } }
        public uint WriteConstant { get { return m_Tmout.WriteTotalTimeoutConstant; } set { m_Tmout.WriteTotalTimeoutConstant = value; } }

        public bool Set(IntPtr handle)
        {
            return SetCommTimeouts(handle, ref m_Tmout);
        }
    }
}
