// Stand-in for the vendor's UHF reader library (ReaderB.StaticClassReaderB), written from TagTool's calls; plays an HTWR01 reader on the COM numbers in TAGTOOL_HTWR01_PORT, reporting the EPCs of the file TAGTOOL_HTWR01_EPCS;
// as TagTool's message says, it opens COM1-9 only. Power writes are logged to the file TAGTOOL_PASSIVE_LOG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ReaderB
{
    public static class StaticClassReaderB
    {
        private const int ERR_COMM = 0x30;
        private const int INVENTORY_DONE = 0x01;
        private const int NO_TAG = 0xFB;

        private static readonly List<int> m_OpenPorts = new List<int>();
        private static byte m_Power = 30;
        private static byte m_ScanTime = 10;

        public static int OpenComPort(int port, ref byte comAdr, byte baud, ref int frmPortIndex)
        {
            var plugged = Environment.GetEnvironmentVariable("TAGTOOL_HTWR01_PORT") ?? "";
            if (port > 9 || Array.IndexOf(plugged.Split(',', ' '), port.ToString()) < 0)
                return ERR_COMM;

            lock (m_OpenPorts)
            {
                m_OpenPorts.Add(port);
            }
            comAdr = 0;
            frmPortIndex = port;
            return 0;
        }

        public static int CloseSpecComPort(int frmPortIndex)
        {
            lock (m_OpenPorts)
            {
                return m_OpenPorts.Remove(frmPortIndex) ? 0 : ERR_COMM;
            }
        }

        public static int GetReaderInformation(ref byte comAdr, byte[] versionInfo, ref byte readerType, byte[] trType, ref byte dmaxfre, ref byte dminfre, ref byte powerdBm, ref byte scanTime, int frmPortIndex)
        {
            if (!IsOpen(frmPortIndex))
                return ERR_COMM;

            versionInfo[0] = 2;
            versionInfo[1] = 4;
            readerType = 0x09;
            dmaxfre = 14;
            dminfre = 0;
            powerdBm = m_Power;
            scanTime = m_ScanTime;
            return 0;
        }

        public static int Getpower(ref byte readerType, ref byte power, int frmPortIndex)
        {
            if (!IsOpen(frmPortIndex))
                return ERR_COMM;

            readerType = 0x09;
            power = m_Power;
            return 0;
        }

        public static int SetPowerParameter(ref byte comAdr, ref byte power, int frmPortIndex)
        {
            if (!IsOpen(frmPortIndex))
                return ERR_COMM;

            m_Power = power;
            Log(string.Format("HTWR01 COM{0}: power {1}", frmPortIndex, power));
            return 0;
        }

        /// <summary>
        /// Fills epcLenAndEpc with one record per tag in range, a length byte followed by the EPC
        /// bytes; totalLen is the number of bytes written and cardNum the number of records. A round
        /// takes ScanTime x 10 ms, so a poll with tags in range does not spin.
        /// </summary>
        public static int Inventory_G2(ref byte comAdr, byte adrTID, byte lenTID, byte tidFlag, byte[] epcLenAndEpc, ref int totalLen, ref int cardNum, int frmPortIndex)
        {
            if (!IsOpen(frmPortIndex))
                return ERR_COMM;

            Thread.Sleep(m_ScanTime * 10);
            totalLen = 0;
            cardNum = 0;
            var file = Environment.GetEnvironmentVariable("TAGTOOL_HTWR01_EPCS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return NO_TAG;

            foreach (var line in File.ReadAllLines(file))
            {
                var hex = line.Trim();
                if (hex.Length == 0)
                    continue;

                epcLenAndEpc[totalLen++] = (byte)(hex.Length / 2);
                for (var i = 0; i + 1 < hex.Length; i += 2)
                    epcLenAndEpc[totalLen++] = Convert.ToByte(hex.Substring(i, 2), 16);
                cardNum++;
            }
            return cardNum > 0 ? INVENTORY_DONE : NO_TAG;
        }

        private static void Log(string line)
        {
            var file = Environment.GetEnvironmentVariable("TAGTOOL_PASSIVE_LOG");
            if (string.IsNullOrEmpty(file))
                return;

            using (var writer = new StreamWriter(new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                writer.WriteLine(line);
        }

        private static bool IsOpen(int frmPortIndex)
        {
            lock (m_OpenPorts)
            {
                return m_OpenPorts.Contains(frmPortIndex);
            }
        }
    }
}
