/*
 * Finds the newest firmware image for the device among local files and, when a newer one is
 * offered online, downloads and stores it. Init copies bundled files into the firmware folder, and
 * CheckLatestOfflineVersion scans that folder. CheckLatestOnlineVersion first fetches a checksum
 * listing, compares its version and length with local data, and only then fetches the payload. The
 * two download handlers share the single WebClient and the listing kept in m_FirmwareDownloadMd5.
 * Each path through the online check ends in OnOnlineCheckFinished, which rescans the folder
 * before raising OnlineCheckFinished.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace TagTool
{
    public class VersionManager
    {
        protected Version m_FirmwareLatestVersion;
        public Version FirmwareLatestVersion { get { return m_FirmwareLatestVersion; } }

        protected string m_FirmwareLatestFilename;
        public string FirmwareLatestFilename { get { return m_FirmwareLatestFilename; } }

        protected Version m_FirmwareDownloadVersion;
        public Version FirmwareDownloadVersion { get { return m_FirmwareDownloadVersion; } }

        protected string m_FirmwareDownloadFilename;
        public string FirmwareDownloadFilename { get { return m_FirmwareDownloadFilename; } }

        protected string m_FirmwarePath;
        protected string m_DeliveredPath;

        protected WebClient m_WebClient;
        protected string[] m_FirmwareDownloadMd5;
        public event EventHandler OnlineCheckFinished;
        public event EventHandler NewFirmwareDownloaded;

        protected string URL_MD5 = "https://data.example/interface/activesystem/firmware/download.php?data=checksum";
        protected string URL_BIN = "https://data.example/interface/activesystem/firmware/download.php?data=payload";
        
        public VersionManager(string firmwarePath, string deliveredPath)
        {
            m_FirmwarePath = firmwarePath;
            m_DeliveredPath = deliveredPath;

            // Both request addresses get the same version query parameters, appended once per
            // instance.
            string versionString = string.Format("&ttvmajor={0}&ttvminor={1}&ttvpatch={2}&ttvcommit={3}", "4", "2", "8", "a6ae12c");
            URL_MD5 += versionString;
            URL_BIN += versionString;

            m_WebClient = new WebClient();
            m_WebClient.DownloadStringCompleted += m_WebClient_DownloadStringCompleted;
            m_WebClient.DownloadDataCompleted += m_WebClient_DownloadDataCompleted;
        }

        public void Init()
        {
            try
            {
                // Existing files are never overwritten, and any file or folder error is ignored,
                // so a missing bundle folder leaves the firmware folder as it was.
                foreach(string packedFile in Directory.GetFiles(m_DeliveredPath, "*"))
                {
                    try
                    {
                        string targetPath = Path.Combine(m_FirmwarePath, Path.GetFileName(packedFile));
                        File.Copy(packedFile, targetPath, false);
                    }
                    catch { }
                }
            }
            catch { }
        }

        public void CheckLatestOfflineVersion()
        {
            try
            {
                // Only files with the default firmware file's extension are read, and files for
                // another device or that fail to parse are skipped. The latest version is never
                // reset, so it only grows across calls; with equal versions the file found later
                // wins.
                foreach (string packedFile in Directory.GetFiles(m_FirmwarePath, "*" + Path.GetExtension(FirmwareActiveReader.DEFAULT_FILENAME)))
                {
                    try
                    {
                        string deviceName; Version version; int length;
                        FirmwareActiveReader.GetVersion(File.OpenRead(packedFile), out deviceName, out version, out length);

                        if (deviceName == FirmwareActiveReader.DEVICE_NAME)
                        {
                            if (m_FirmwareLatestVersion == null || version >= m_FirmwareLatestVersion)
                            {
                                m_FirmwareLatestVersion = version;
                                m_FirmwareLatestFilename = packedFile;
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        public void CheckLatestOnlineVersion()
        {
            try
            {
                m_FirmwareDownloadVersion = null;
                m_FirmwareDownloadFilename = null;

                // The shared WebClient runs one operation at a time; starting while a download is
                // still running throws, which reports the check finished at once.
                m_WebClient.DownloadStringAsync(new Uri(URL_MD5));
            }
            catch
            {
                OnOnlineCheckFinished();
            }
        }
        
        public string GenerateFilename(Version version)
        {
            return FirmwareActiveReader.GenerateFilename(version);
        }

        protected void OnOnlineCheckFinished()
        {
            CheckLatestOfflineVersion();

            if (OnlineCheckFinished != null)
                OnlineCheckFinished(this, new EventArgs());
        }
        
        protected void m_WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // A failed, cancelled or empty response ends the check without touching local
                // files.
                if (e.Cancelled || e.Error != null || string.IsNullOrEmpty(e.Result))
                    throw new Exception();

                m_FirmwareDownloadMd5 = e.Result.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

                string deviceName;
                int lengthOnline;
                string deviceNameFile;
                Version versionFile = null;
                int lengthFile = 0;

                FirmwareActiveReader.GetVersion(m_FirmwareDownloadMd5, out deviceName, out m_FirmwareDownloadVersion, out lengthOnline);

                // When no local version is known the right side is null, which Version's
                // comparison ranks below any version, so the check goes on.
                if (m_FirmwareDownloadVersion <= m_FirmwareLatestVersion)
                {
                    OnOnlineCheckFinished();
                    return;
                }

                string targetPath = Path.Combine(m_FirmwarePath, GenerateFilename(m_FirmwareDownloadVersion));

                try
                {
                    if (File.Exists(targetPath))
                        FirmwareActiveReader.GetVersion(File.OpenRead(targetPath), out deviceNameFile, out versionFile, out lengthFile);
                }
                catch { }

                // A file already named for the offered version counts as current only when its
                // length matches the listing. With no such file lengthFile stays 0, so an offered
                // length of 4096 differs and the payload is fetched.
                if (lengthOnline != lengthFile)
                {
                    m_WebClient.DownloadDataAsync(new Uri(URL_BIN));
                }
                else
                {
                    OnOnlineCheckFinished();
                }
            }
            catch
            {
                OnOnlineCheckFinished();
            }
        }

        protected void m_WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled || e.Error != null || e.Result == null)
                    throw new Exception();

                m_FirmwareDownloadFilename = Path.Combine(m_FirmwarePath, GenerateFilename(m_FirmwareDownloadVersion));
                // The payload is paired with the checksum listing kept from the first request, so
                // this handler relies on that request having completed.
                FirmwareActiveReader firmwareReader = new FirmwareActiveReader(m_FirmwareDownloadMd5, e.Result);
                firmwareReader.SavePacked(m_FirmwareDownloadFilename);

                // The latest version is raised before NewFirmwareDownloaded fires, so handlers see
                // the downloaded version as current.
                if (m_FirmwareLatestVersion == null || m_FirmwareDownloadVersion > m_FirmwareLatestVersion)
                    m_FirmwareLatestVersion = m_FirmwareDownloadVersion;

                if (NewFirmwareDownloaded != null)
                    NewFirmwareDownloaded(this, new EventArgs());

                OnOnlineCheckFinished();
            }
            catch
            {
                OnOnlineCheckFinished();
            }
        }
    }
}
