using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
namespace TagTool {
    /// <summary>
    /// Class used for active UHF detections.
    /// </summary>
    public class DetectionActive : Detection {
        /// <summary>
        /// Constant string to identify debug packages.
        /// </summary>
        public const string DATA_DEBUG_START = "PASS";
        /// <summary>
        /// Char array containing delimiter characters.
        /// </summary>
        public char[] DATA_DEBUG_DELIMS = new Char[] { ' ' };
        /// <summary>
        /// Char array containing delimiter characters.
        /// </summary>
        public char[] DATA_ASCII_DELIMS = new Char[] { ';' };

    #region Protected Members

        /// <summary>
        /// Voltage attribute container.
        /// </summary>
        private Voltage m_BatteryVoltage;
        /// <summary>
        /// Temperature attribute container.
        /// </summary>
        private Temperature m_Temperature;

    #endregion
    #region Properties

        /// <summary>
        /// Battery level of the detected tag, if any.
        /// </summary>
        [Category("Active Data")][DisplayName("Battery Voltage (V)")]
        public Voltage BatteryVoltage {
            // A detection with zero hits reports no battery or temperature value, even if a value
            // is stored.
            get { return HitCount != 0 ? m_BatteryVoltage : null; }
            set { m_BatteryVoltage = value; }
        }
        /// <summary>
        /// Temperature measured by the detected tag, if any.
        /// </summary>
        [Category("Active Data")][DisplayName("Temperature (°C)")]
        public Temperature Temperature {
            get { return HitCount != 0 ? m_Temperature : null; }
            set { m_Temperature = value; }
        }
        /// <summary>
        /// Loop ID the detected tag was recorded on (TagTool only).
        /// </summary>
        [Category("Active Data")][DisplayName("Loop ID")]
        public byte LoopId { get; set; }
        /// <summary>
        /// Channel ID the detected tag was recorded on (TagTool only).
        /// </summary>
        [Category("Active Data")][DisplayName("Channel ID")]
        public byte ChannelId { get; set; }

        /// <summary>
        /// List of raw package string identifiers this detection was created from.
        /// </summary>
        [Browsable(false)]
        [Category("  Details")][DisplayName("Raw Data")]
        public List<string> RawData { get; set; }

        /// <summary>
        /// Whether this detection was created from data stored on the tag.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("Store Mode Detection")]
        public bool IsStoreModeDetection { get; set; }
        /// <summary>
        /// Internal wakeup counter containing how often this transponder woke up since battery insertion.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("Wakeup Counter")]
        public int WakeupCounter { get; set; }
        /// <summary>
        /// Loop antenna RSSI value read from the detected tag.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("RSSI Value (Loop)")]
        public byte LoopRssi { get; set; }
        /// <summary>
        /// Patch antenna RSSI value read from the detected tag.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("RSSI Value (Antenna)")]
        public byte AntennaRssi { get; set; }
        /// <summary>
        /// Internal byte with detection values encoded <b>[CUSTOM APP ONLY USE THIS!]</b>.
        /// </summary>
        [Browsable(false)]
        [Category("Advanced Active Data")][DisplayName("Wakeup Counter")]
        public byte InternalActiveData { get; set; }
        /// <summary>
        /// Internal byte with the total number of channel busy. <b>[CUSTOM APP ONLY USE THIS!]</b>.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("Channel Busy Counter")]
        public byte ChannelBusyCounter { get; set; }
        /// <summary>
        /// Internal byte with the total number of retried transmissions. <b>[CUSTOM APP ONLY USE THIS!]</b>.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("No ACK Counter")]
        public byte NoAckCounter { get; set; }
        /// <summary>
        /// Internal bit indicating that this detection was stored on the transponder and requested in delayed mode. <b>[CUSTOM APP ONLY USE THIS!]</b>.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("Stored Passing")]
        public bool IsStoredPassing { get; set; }
        /// <summary>
        /// Internal bit indicating that this detection was from wakeup actions out of deep sleep mode. <b>[CUSTOM APP ONLY USE THIS!]</b>.
        /// </summary>
        [Category("Advanced Active Data")][DisplayName("Was Deepsleep Wakeup")]
        public bool DeepsleepWakeup { get; set; }

    #endregion

    #region Constructors

        /// <summary>
        /// Initializes a new instance of this class (default).
        /// </summary>
        public DetectionActive() {
            // Used when deserializing; RawData must not be null because the parsers and
            // RegisterDetection add to it.
            RawData = new List<string>();
        }
        /// <summary>
        /// Initializes a new instance of this class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Receiving reader instance.</param>
        /// <param name="rawData">Raw input data string to parse this detection from.</param>
        public DetectionActive(Manager manager, DeviceReader reader, string rawData) : base(manager, reader) {
            RawData = new List<string>();
            // Manager and reader are set by the base constructor before Parse runs, and Parse
            // needs the reader for timestamp conversion.
            Parse(rawData);
        }

        /// <summary>
        /// Parse the given raw data string. Automatically calls the debug / ascii parser functions. TagTool only!
        /// </summary>
        /// <param name="rawData">Raw input data string like: 89ABCF;1a2f;09a17e0b;b;6b;00;00;7f;00;1;1f</param>
        protected void Parse(string rawData) {
            // Packets that start with "PASS" in any letter case take the space-separated debug
            // format; all other packets are parsed as semicolon-separated hex.
            if (IsDebugDetection(rawData)) {
                ParseDebug(rawData);
            } else {
                ParseAscii(rawData);
            }
        }

        /// <summary>
        /// Parses the given data string in INT ASCII encapsuled format.
        /// </summary>
        protected void ParseAscii(string rawData) {
            try {
                // example: 89ABCF;1a2f;09a17e0b;b;6b;00;00;7f;00;1;1f
                string[] values = rawData.Split(DATA_ASCII_DELIMS);
                string transponderId = values[0];
                string modeId = values[1];
                // The same hex field is read as the wakeup counter here and, for marker passings,
                // split into antenna and pass below.
                int wakeupCounter = int.Parse(modeId, NumberStyles.HexNumber);
                uint timestampActive = uint.Parse(values[2], NumberStyles.HexNumber);
                byte hits = byte.Parse(values[3], NumberStyles.HexNumber);
                // Field 4 holds two hex digits: the first is the antenna RSSI and the second is
                // the loop RSSI. For example "6b" gives antenna 6 and loop 11.
                byte rssiBoth = byte.Parse(values[4].Substring(0, 1), NumberStyles.HexNumber);
                byte rssiLoop = byte.Parse(values[4].Substring(1, 1), NumberStyles.HexNumber);
                byte batteryVoltage = byte.Parse(values[5], NumberStyles.HexNumber);
                byte temperature = byte.Parse(values[6], NumberStyles.HexNumber);
                byte internalDetectionData = byte.Parse(values[7], NumberStyles.HexNumber);
                byte idloop = byte.Parse(values[8], NumberStyles.HexNumber);
                byte idchannel = byte.Parse(values[9], NumberStyles.HexNumber);
                InternalActiveData = byte.Parse(values[10], NumberStyles.HexNumber);
                // reader attribute is already set via class constructor
                TransponderId = transponderId;
                WakeupCounter = wakeupCounter;
                // Needs an active reader; if the reader is any other kind, the cast gives null and
                // the catch below reports the line as invalid.
                DetectionTime = (m_Reader as DeviceReaderActive).TimestampToTime(timestampActive);
                FirstDetectionTime = DetectionTime;
                HitCount = hits;
                LoopRssi = rssiLoop;
                AntennaRssi = rssiBoth;
                // The battery byte is in tenths of a volt, so hex 1a (26) becomes 2.6 V.
                m_BatteryVoltage = new Voltage(batteryVoltage / 10f);
                m_Temperature = new Temperature(temperature);
                // A zero internal detection byte marks a store-mode detection.
                IsStoreModeDetection = internalDetectionData == 0x00;
                LoopId = idloop;
                ChannelId = idchannel;
                // Decodes InternalActiveData, for example 0x7f: busy counter 7, no-ACK counter 7,
                // stored passing set, deep-sleep wakeup not set.
                ChannelBusyCounter = (byte)(InternalActiveData & 0x07); // bits 0-2
                NoAckCounter = (byte)((InternalActiveData >> 3) & 0x07); // bits 3-5
                IsStoredPassing = ((InternalActiveData >> 6) & 0x01) > 0; // bit 6
                DeepsleepWakeup = ((InternalActiveData >> 7) & 0x01) > 0; // bit 7
                if (IsMarkerPassing && modeId.Length == 4) {
                    // Only a 4-character mode field is split; for example "0203" gives antenna 2
                    // and pass 3. Other lengths leave both values at 0.
                    TrayScanAntenna = int.Parse(modeId.Substring(0, 2), NumberStyles.HexNumber); // must be char 0 AND 1
                    TrayScanPass = int.Parse(modeId.Substring(2, 2), NumberStyles.HexNumber); // must be char 2 AND 3
                }
                RawData.Add(rawData);
            } catch {
                // Every parse failure, including a null reader, is replaced by this message and
                // the original exception is dropped.
                throw new Exception("Invalid ASCII passing: " + rawData);
            }
        }
        /// <summary>
        /// Parses the given data string in DEBUG string format.
        /// </summary>
        protected void ParseDebug(string rawData) {
            try {
                // The line is lowercased first so that the "stored" and "wakeup" checks below and
                // the 'v' replacement work whatever the input case. The id is uppercased again
                // afterwards.
                string[] values = rawData.ToLower().Split(DATA_DEBUG_DELIMS);
                // The first three characters of the second token are skipped to get the
                // transponder id.
                string transponderId = values[1].Substring(3).ToUpper();
                int wakeupCounter = Int32.Parse(values[2].Substring(1), NumberStyles.Integer);
                uint timestampActive = UInt32.Parse(values[3], NumberStyles.Integer); // no Hex, it's in plain Dec!
                int hits = Int32.Parse(Utils.RemoveEnd(values[4], 1), NumberStyles.Integer); // no Hex, it's in plain Dec!
                byte rssiBoth = Byte.Parse(values[5].Substring(2, 1), NumberStyles.HexNumber);
                byte rssiLoop = Byte.Parse(values[5].Substring(3, 1), NumberStyles.HexNumber);
                // InvariantCulture keeps "." as the decimal separator whatever the system locale
                // is.
                float temperature = Single.Parse(Utils.RemoveEnd(values[6], 1), NumberStyles.Number, CultureInfo.InvariantCulture); // no Hex, it's in plain Dec!
                // The voltage is written with 'v' in place of the decimal point, so "2v9" is read
                // as 2.9.
                float batteryVoltage = Single.Parse(values[7].Replace('v', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                byte internalActiveData = Byte.Parse(values[8].Substring(1), NumberStyles.HexNumber);
                // The last three characters are cut off before the value is parsed as hex.
                byte noAckCount = Byte.Parse(Utils.RemoveEnd(values[9], 3), NumberStyles.HexNumber);
                byte channelBusyCount = Byte.Parse(Utils.RemoveEnd(values[10], 3), NumberStyles.HexNumber);
                // Both flags are set if the text appears anywhere in the line, not only in a
                // particular field.
                bool isStored = rawData.Contains("stored");
                bool isWakeup = rawData.Contains("wakeup");
                // reader attribute is already set via class constructor
                TransponderId = transponderId;
                DetectionTime = (m_Reader as DeviceReaderActive).TimestampToTime(timestampActive);
                FirstDetectionTime = DetectionTime;
                HitCount = hits;
                WakeupCounter = wakeupCounter;
                LoopRssi = rssiLoop;
                AntennaRssi = rssiBoth;
                m_BatteryVoltage = new Voltage(batteryVoltage);
                m_Temperature = new Temperature(temperature);
                // The layout differs from ASCII mode: bit 3 clear means store mode, bits 4-6 give
                // the loop id and bits 0-2 give the channel id.
                IsStoreModeDetection = ((internalActiveData >> 3) & 0x01) == 0x00;
                LoopId = (byte)((internalActiveData >> 4) & 0x07);
                ChannelId = (byte)(internalActiveData & 0x07);
                ChannelBusyCounter = channelBusyCount;
                NoAckCounter = noAckCount;
                IsStoredPassing = isStored;
                DeepsleepWakeup = isWakeup;
                RawData.Add(rawData);
            } catch {
                throw new Exception("Invalid debug passing: " + rawData);
            }
        }

        /// <summary>
        /// Checks if the given raw package data is in DEBUG string format.
        /// </summary>
        /// <param name="rawData">Data string to evaluate and check.</param>
        public static bool IsDebugDetection(string rawData) {
            return rawData.StartsWith(DATA_DEBUG_START, StringComparison.OrdinalIgnoreCase);
        }

    #endregion

    #region Public Methods

        /// <summary>
        /// Registers the given detection in this active detection by simply merging the two.
        /// </summary>
        /// <param name="detection">Duplicate active passing to merge into this instance.</param>
        public override bool RegisterDetection(Detection detection) {
            // Active fields are copied only when the merged detection is newer, so the latest
            // reading wins. The copy assumes the argument is a DetectionActive.
            if (base.RegisterDetection(detection)) {
                var det = detection as DetectionActive;
                WakeupCounter = det.WakeupCounter;
                LoopRssi = det.LoopRssi;
                AntennaRssi = det.AntennaRssi;
                // Goes through the getters, so a source with zero hits copies null battery and
                // temperature values.
                m_BatteryVoltage = det.BatteryVoltage;
                m_Temperature = det.Temperature;
                IsStoreModeDetection = det.IsStoreModeDetection;
                LoopId = det.LoopId;
                ChannelId = det.ChannelId;
                ChannelBusyCounter = det.ChannelBusyCounter;
                NoAckCounter = det.NoAckCounter;
                IsStoredPassing = det.IsStoredPassing;
                DeepsleepWakeup = det.DeepsleepWakeup;
                // Raw packets are kept only when the merge advanced the time; packets from older
                // or already-known reads are not kept.
                RawData.AddRange(det.RawData);
                return true;
            }
            return false;
        }

    #endregion
    }
}
