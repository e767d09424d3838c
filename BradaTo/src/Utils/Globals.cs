/*
 * Holds app-wide helpers: the manufacturer and product names, a registry check for the Visual C++
 * 2008 redistributable, an administrator-role check, and a one-time copy of application data from
 * older folder names to the current ones. MigrateForOldVersions builds both folder paths under
 * CommonApplicationData and hands them to the recursive DirectoryCopy.
 */
using BradaTo.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;

namespace BradaTo.Utils
{
    public static class Globals
    {
        /// <summary>
        /// MigrateForOldVersions uses these two values as the destination folder names under
        /// CommonApplicationData.
        /// </summary>
        public static readonly string MANUFACTURER = AppInfo.ManufacturerLabel;
        public static readonly string PRODUCT_NAME = AppInfo.ProductNameLabel;

        /// <summary>
        /// Reads the DisplayName of every uninstall entry, first in the native registry view and
        /// then under Wow6432Node, where 32-bit installs are listed on 64-bit Windows, and returns
        /// true at the first name containing the redistributable text; it returns false only after
        /// both lists are exhausted or absent.
        /// </summary>
        public static bool Checkvcpp2008Available()
        {
            string result;

            string uninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKey))
            {
                // The uninstall key may be missing; that view is then skipped rather than failing.
                if (rk != null)
                {
                    foreach (Microsoft.Win32.RegistryKey key in rk.GetSubKeyNames().Select(rk.OpenSubKey))
                    {
                        // Entries without a DisplayName, or with a non-string value, give null and
                        // are passed over.
                        result = key.GetValue("DisplayName") as string;
                        key.Dispose();
                        if (result != null && result.Contains("Microsoft Visual C++ 2008 Redistributable"))
                        {
                            return true;
                        }
                    }
                    rk.Close();
                }
            }

            uninstallKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKey))
            {
                if (rk != null)
                {
                    foreach (Microsoft.Win32.RegistryKey key in rk.GetSubKeyNames().Select(rk.OpenSubKey))
                    {
                        result = key.GetValue("DisplayName") as string;
                        key.Dispose();
                        if (result != null && result.Contains("Microsoft Visual C++ 2008 Redistributable"))
                        {
                            return true;
                        }
                    }
                    rk.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// The check uses the current process token, so under UAC a non-elevated process usually
        /// gets false even for a member of Administrators.
        /// </summary>
        public static bool IsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static void MigrateForOldVersions()
        {
            string oldManufacturerName = "RENBENO LABS";
            string oldProductName = "Fendator BradaTo";
            // Example: files in CommonApplicationData\<old manufacturer>\<old product> end up
            // under CommonApplicationData\MANUFACTURER\PRODUCT_NAME, with the same relative
            // layout.
            var sourcePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + oldManufacturerName + @"\" + oldProductName;
            var destinationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + Globals.MANUFACTURER + @"\" + Globals.PRODUCT_NAME;

            DirectoryCopy(sourcePath, destinationPath, true);
        }

        /// <summary>
        /// Copies only when destDirName does not exist yet: an existing destination, even an empty
        /// one, is left untouched and nothing from the source is copied, so running the migration
        /// again after a first copy does nothing.
        /// </summary>
        private static void DirectoryCopy(
               string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // A missing source, as on installs that never had the old folder, is logged and ends
            // the copy without an exception.
            if (!dir.Exists)
            {
                Console.WriteLine(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
                return;
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the destination directory.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);

                // Get the files in the source directory.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    // Create the path to the new copy of the file.
                    try
                    {
                        // Each file is copied without overwriting; a failure on one file is logged
                        // and the loop goes on with the remaining files.
                        string temppath = Path.Combine(destDirName, file.Name);

                        // Copy the file.
                        file.CopyTo(temppath, false);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.StackTrace);
                    }
                }

                // If copySubDirs is true, copy the subdirectories.
                if (copySubDirs)
                {
                    // Each subdirectory recurses under the same rule; its destination lies inside
                    // the folder just created, so it does not exist yet and the copy proceeds.
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        // Create the subdirectory.
                        string temppath = Path.Combine(destDirName, subdir.Name);

                        // Copy the subdirectories.
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }
            }
        }
    }
}
