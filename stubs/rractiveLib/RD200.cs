// Stand-in for the vendor's RD200 reader library (RfidDotNet.RD200), written from TagTool's calls; TAGTOOL_RD200_COUNT readers are plugged in, reporting the EPCs of the file TAGTOOL_RD200_EPCS;
// their actions, setting writes and reboots are logged to the file TAGTOOL_PASSIVE_LOG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace RfidDotNet
{
    public class RD200
    {
        public enum FrequencyRange
        {
            EU,
            US,
            CN
        }

        public enum ReaderAction
        {
            BeepShort,
            GreenLightOnLong
        }

        public enum USBMode
        {
            HID
        }

        private const int READ_TIME = 100;

        private uint m_Index;
        private bool m_Connected;
        private int m_Power = 18;
        private FrequencyRange m_Range = FrequencyRange.EU;
        private bool[] m_ReadCardMode = { false, false, true, true, false };

        public RD200(uint vid, uint pid)
        {
        }

        public bool Connect(uint index)
        {
            uint count;
            uint.TryParse(Environment.GetEnvironmentVariable("TAGTOOL_RD200_COUNT"), out count);
            m_Index = index;
            m_Connected = index >= 1 && index <= count;
            return m_Connected;
        }

        public void Disconnect()
        {
            m_Connected = false;
        }

        public void Reboot()
        {
            Log("reboot");
            Disconnect();
        }

        public bool SetUSBMode(USBMode mode)
        {
            return true;
        }

        public bool DoReaderAction(ReaderAction action)
        {
            Log(action.ToString());
            return true;
        }

        public string GetReaderModel()
        {
            return m_Connected ? "RD200 V192" : "";
        }

        public string GetSerialNumber()
        {
            return m_Connected ? string.Format("RD200{0:D6}", m_Index) : "";
        }

        public bool GetReadCardMode(ref bool mode1, ref bool mode2, ref bool beep, ref bool mode4, ref bool mode5)
        {
            mode1 = m_ReadCardMode[0];
            mode2 = m_ReadCardMode[1];
            beep = m_ReadCardMode[2];
            mode4 = m_ReadCardMode[3];
            mode5 = m_ReadCardMode[4];
            return m_Connected;
        }

        public bool SetReadCardMode(bool mode1, bool mode2, bool beep, bool mode4, bool mode5)
        {
            if (!m_Connected)
                return false;

            m_ReadCardMode = new[] { mode1, mode2, beep, mode4, mode5 };
            Log("beep " + beep);
            return true;
        }

        public FrequencyRange ISO180006C_GetFrequencyRange()
        {
            return m_Range;
        }

        public bool ISO180006C_SetFrequencyRange(FrequencyRange range)
        {
            if (!m_Connected)
                return false;

            m_Range = range;
            Log("frequency " + range);
            return true;
        }

        public int ISO180006C_GetReaderPower()
        {
            return m_Connected ? m_Power : int.MinValue;
        }

        public bool ISO180006C_SetReaderPower(int power)
        {
            if (!m_Connected)
                return false;

            m_Power = power;
            Log("power " + power);
            return true;
        }

        private void Log(string line)
        {
            var file = Environment.GetEnvironmentVariable("TAGTOOL_PASSIVE_LOG");
            if (string.IsNullOrEmpty(file))
                return;

            using (var writer = new StreamWriter(new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                writer.WriteLine("RD200 {0}: {1}", m_Index, line);
        }

        /// <summary>
        /// The EPCs of the tags in range, empty when there are none, null when the reader does not answer.
        /// </summary>
        public byte[][] MultiTagRead()
        {
            if (!m_Connected)
                return null;

            Thread.Sleep(READ_TIME);
            var epcs = new List<byte[]>();
            var file = Environment.GetEnvironmentVariable("TAGTOOL_RD200_EPCS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return epcs.ToArray();

            foreach (var line in File.ReadAllLines(file))
            {
                var hex = line.Trim();
                if (hex.Length == 0)
                    continue;

                var epc = new byte[hex.Length / 2];
                for (var i = 0; i < epc.Length; i++)
                    epc[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                epcs.Add(epc);
            }
            return epcs.ToArray();
        }
    }
}
