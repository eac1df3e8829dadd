/*
 * Holds a firmware image with its version, target device name, size and two checksums.
 * FirmwareActiveReader loads either a deflate-compressed package or an MD5 text file together with
 * a raw binary. In both cases CheckFirmware recomputes the MD5 and the simple sum, and throws
 * unless the device name, the size and both sums match. SavePacked writes the same packed layout
 * back, and GetVersion can read only the header of a package.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO.Compression;
using System.IO;

namespace TagTool
{
    public abstract class Firmware
    {
        protected string m_Filename;
        protected Version m_Version;
        protected string m_DeviceName;
        protected UInt32 m_Checksum;
        protected byte[] m_Data;

        public string Filename { get { return m_Filename; } }
        public Version Version { get { return m_Version; } }
        public string DeviceName { get { return m_DeviceName; } }
        public UInt32 Checksum { get { return m_Checksum; } }
        public byte[] Data { get { return m_Data; } }
        /// <summary>
        /// Reports 0 when no data has been loaded.
        /// </summary>
        public int Size { get { return m_Data == null ? 0 : m_Data.Length; } }

        public Firmware(string filename)
        {
            m_Filename = filename;
        }
    }

    public class FirmwareActiveReader : Firmware
    {
        static public string EXT_PACKED = ".rrfw";
        static public string EXT_BIN = ".bin";
        static public string EXT_MD5 = ".bin.md5";
        /// <summary>
        /// GenerateFilename replaces %VERSION% with the version.
        /// </summary>
        static public string DEFAULT_FILENAME = "ActiveBox FW %VERSION%" + EXT_PACKED;

        static public string DEVICE_NAME = "rrActiveDecoder";

        /// <summary>
        /// Raw 16-byte MD5 of the data, filled in by CheckFirmware and written by SavePacked.
        /// </summary>
        protected byte[] m_Md5;

        /// <summary>
        /// Reads, in this order, the header through GetVersion, an Int32 simple sum, a 16-byte MD5
        /// and the data. The source stream is closed even when reading fails, and the checks run
        /// only after the streams are closed.
        /// </summary>
        public FirmwareActiveReader(Stream packedFirmware) : base(null)
        {
            try
            {
                DeflateStream defStream = new DeflateStream(packedFirmware, CompressionMode.Decompress);
                BinaryReader reader = new BinaryReader(defStream);

                int filesize = 0;

                GetVersion(reader, out m_DeviceName, out m_Version, out filesize);

                // read binary checksum
                int binarySum = reader.ReadInt32();

                // read md5 sum
                string md5Sum = Utils.BytesToHexString(reader.ReadBytes(16), "").ToLower();

                // read binary data
                m_Data = reader.ReadBytes(filesize);

                reader.Close();
                defStream.Close();

                CheckFirmware(filesize, binarySum, md5Sum);
            }
            finally
            {
                packedFirmware.Close();
            }
        }

        public FirmwareActiveReader(string[] md5Lines, byte[] binData) : base(null)
        {
            int filesize;
            GetVersion(md5Lines, out m_DeviceName, out m_Version, out filesize);

            // read md5 sum
            string md5Sum = md5Lines[1].ToLower();

            int binarySum;
            if (!int.TryParse(md5Lines[2], out binarySum))
                throw new Exception("MD5 checksum file corrupt");

            // read binary data
            m_Data = binData;

            CheckFirmware(filesize, binarySum, md5Sum);
        }

        public FirmwareActiveReader(string filename) : this(File.OpenRead(filename))
        {
            // The filename is set after the chained constructor has loaded and checked the data.
            m_Filename = filename;
        }

        public FirmwareActiveReader(string md5Filename, string binFilename)
            : this(File.ReadAllLines(md5Filename), File.ReadAllBytes(binFilename))
        {
            m_Filename = binFilename;
        }

        static public void GetVersion(string[] md5Lines, out string deviceName, out Version version, out int fileSize)
        {
            if (md5Lines.Length < 5)
                throw new Exception("MD5 checksum file invalid");

            int fw, rev;
            if (!int.TryParse(md5Lines[0], out fileSize) ||
                !int.TryParse(md5Lines[3], out fw) ||
                !int.TryParse(md5Lines[4], out rev))
                throw new Exception("MD5 checksum file corrupt");

            deviceName = DEVICE_NAME;
            // Packed version 12 with revision 345 gives version 1.2.345. The device name always
            // comes from the constant.
            version = new Version(fw / 10, fw % 10, rev);
        }

        /// <summary>
        /// Reads a 32-byte ASCII name, then the Int32 version, revision and size. A negative
        /// revision is clamped to 0 because Version rejects negative parts.
        /// </summary>
        static public void GetVersion(BinaryReader packedReader, out string deviceName, out Version version, out int fileSize)
        {
            // read csum header
            deviceName = Encoding.ASCII.GetString(packedReader.ReadBytes(32)).Trim();

            // read firmware version
            int fw = packedReader.ReadInt32();

            // read firmware svn revision
            int rev = packedReader.ReadInt32();

            // fix negative revision numbers
            if (rev < 0)
                rev = 0;

            // read expected file size
            fileSize = packedReader.ReadInt32();

            version = new Version(fw / 10, fw % 10, rev);
        }

        /// <summary>
        /// Reads only the header and then closes the given stream.
        /// </summary>
        static public void GetVersion(Stream packedFirmware, out string deviceName, out Version version, out int fileSize)
        {
            try
            {
                DeflateStream defStream = new DeflateStream(packedFirmware, CompressionMode.Decompress);
                BinaryReader reader = new BinaryReader(defStream);

                GetVersion(reader, out deviceName, out version, out fileSize);

                reader.Close();
                defStream.Close();
            }
            finally
            {
                packedFirmware.Close();
            }
        }

        public void SavePacked(string fn)
        {
            // The existing file is deleted first because File.OpenWrite does not truncate, so a
            // longer old file would leave trailing bytes.
            if (File.Exists(fn))
                File.Delete(fn);
            FileStream output = File.OpenWrite(fn);
            try
            {
                DeflateStream defStream = new DeflateStream(output, CompressionMode.Compress);
                BinaryWriter packedWriter = new BinaryWriter(defStream);

                // write header
                packedWriter.Write(Encoding.ASCII.GetBytes(m_DeviceName.PadRight(32)));
                // Packs the version back, so 1.2.345 becomes 12 and 345. Only the last digit of
                // Minor is kept.
                packedWriter.Write(m_Version.Major * 10 + m_Version.Minor % 10);
                packedWriter.Write(m_Version.Build);
                packedWriter.Write(Size);
                // Cast to int so the value matches the Int32 read back by the loading constructor.
                packedWriter.Write((int)Checksum);
                packedWriter.Write(m_Md5);
                packedWriter.Write(m_Data);

                packedWriter.Close();
                defStream.Close();
            }
            finally
            {
                output.Close();
            }
        }

        /// <summary>
        /// Both checksums are computed before any check, so m_Md5 and m_Checksum are set even when
        /// a later check throws. The checks run in order: name, size (empty data always fails),
        /// simple sum, then MD5, compared in lowercase hex.
        /// </summary>
        protected void CheckFirmware(int expectedFilesize, int expectedSimpleSum, string expectedMd5Sum)
        {
            MD5 md5 = MD5.Create();
            m_Md5 = md5.ComputeHash(m_Data);
            string md5Sum = Utils.BytesToHexString(m_Md5, "").ToLower();

            m_Checksum = Utils.SimpleSum(m_Data);

            if (m_DeviceName != DEVICE_NAME)
                throw new Exception("Firmware file not made for this device");

            if (Size == 0 || Size != expectedFilesize)
                throw new Exception("Firmware file size incorrect");

            if (expectedSimpleSum != (int)m_Checksum)
                throw new Exception("Firmware checksum incorrect");

            if (expectedMd5Sum != md5Sum)
                throw new Exception("Firmware MD5 checksum incorrect");
        }

        static public string GenerateFilename(Version version)
        {
            // For example, version 1.2.345 gives "ActiveBox FW 1.2.345.rrfw".
            return DEFAULT_FILENAME.Replace("%VERSION%", version.ToString());
        }
    }
}
