/*
 * Installs the running executable under Program Files, in a folder named by company and then
 * product, and checks whether the product is registered among the machine's uninstall entries.
 * When the process lacks elevation, Install relaunches the executable elevated with the -i
 * argument and exits. In the elevated run it copies the executable, overwriting any earlier copy,
 * and starts the program again with the argument rerun.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TagTool
{
    public class Installer
    {
        public static string AppRegistryName = Application.ProductName;

        public void Install()
        {
            string installationPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Application.CompanyName), Application.ProductName);
            string[] files = new string[] {
                Application.ExecutablePath
            };
            
            if (!UacHelper.IsProcessElevated)
            {
                UacHelper.RunElevated(Application.ExecutablePath, "-i");
                Application.Exit();
            }
            else
            {
                Directory.CreateDirectory(installationPath);
                foreach (string sourcePath in files)
                {
                    string targetPath = Path.Combine(installationPath, Path.GetFileName(sourcePath));
                    File.Copy(sourcePath, targetPath, true);
                }

                // files[0] is the path the current process was started from, so that executable is
                // the one started again.
                Process.Start(files[0], "rerun");
            }
        }

        public static bool IsInstalled()
        {
            // A subkey matches when its DisplayName equals the product name ignoring case; subkeys
            // without a string DisplayName are skipped, and each opened key is closed in a finally
            // even on the early return.
            string uninstalKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(uninstalKey);
            
            if (registryKey == null)
                return false;

            try
            {
                foreach (string subKeyName in registryKey.GetSubKeyNames())
                {
                    RegistryKey subKey = registryKey.OpenSubKey(subKeyName);

                    if (subKey != null)
                    {
                        try
                        {
                            string displayName = subKey.GetValue("DisplayName") as string;

                            if (displayName != null && displayName.Equals(AppRegistryName, StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                        finally
                        {
                            subKey.Close();
                        }
                    }
                }
            }
            finally
            {
                registryKey.Close();
            }

            return false;
        }
    }
}
