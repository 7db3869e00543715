using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.CCF.Controls
{
    /// <summary>
    /// Lists the drives and folders of a system: this machine's directly, another system's
    /// through its administrative shares (\\system\C$). Drive types are the DriveTypes codes of
    /// RemoteFolderBrowserForm.
    /// </summary>
    public class RemoteFolderEnumerator
    {
        private readonly string systemName;
        private readonly string rootFolder;

        public RemoteFolderEnumerator(string systemName, string rootFolder)
        {
            this.systemName = systemName;
            this.rootFolder = rootFolder;
        }

        private bool IsThisMachine
        {
            get
            {
                return String.IsNullOrEmpty(systemName) || systemName == "." || systemName.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                    || systemName.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The path of a drive's folder, locally or through the system's share.</summary>
        private string PathOf(string drive, string folder)
        {
            string path = drive + (folder ?? "");
            if (IsThisMachine)
                return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            return @"\\" + systemName + @"\" + drive.TrimEnd(':', '\\', '/') + "$" + (folder ?? "");
        }

        /// <summary>True when the system's drives can be read.</summary>
        public bool Initialize()
        {
            try
            {
                if (IsThisMachine)
                    return DriveInfo.GetDrives().Length > 0;
                return Directory.Exists(PathOf(String.IsNullOrEmpty(rootFolder) ? "C:" : rootFolder.Substring(0, 2), @"\"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void GetSystemDrives(ref Dictionary<string, int> driveName_driveType_Map)
        {
            driveName_driveType_Map.Clear();
            if (!IsThisMachine)
            {
                foreach (char letter in "CDEFGHIJKLMNOPQRSTUVWXYZ")
                    if (Directory.Exists(PathOf(letter + ":", @"\")))
                        driveName_driveType_Map[letter + ":"] = (int)RemoteFolderBrowserForm.DriveTypes.LOCALDRIVE;
                return;
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                int type;
                switch (drive.DriveType)
                {
                    case DriveType.Removable: type = (int)RemoteFolderBrowserForm.DriveTypes.FLOPPY; break;
                    case DriveType.CDRom: type = (int)RemoteFolderBrowserForm.DriveTypes.CDROM; break;
                    case DriveType.Network: type = (int)RemoteFolderBrowserForm.DriveTypes.NETWORKDRIVE; break;
                    default: type = (int)RemoteFolderBrowserForm.DriveTypes.LOCALDRIVE; break;
                }
                driveName_driveType_Map[drive.Name.TrimEnd('\\')] = type;
            }
        }

        /// <summary>The names of the folders in folder (a path below the drive) of the drive.</summary>
        public void GetFoldersForDrive(string drive, string folder, int level, ref ArrayList folders)
        {
            folders.Clear();
            try
            {
                string path = PathOf(drive, String.IsNullOrEmpty(folder) ? Path.DirectorySeparatorChar.ToString() : folder);
                foreach (string directory in Directory.GetDirectories(path))
                    folders.Add(Path.GetFileName(directory));
                folders.Sort();
            }
            catch (Exception)
            {
                // A folder that cannot be read shows no subfolders.
            }
        }
    }
}
