using System;
using System.Collections;
using System.IO;

namespace Renbelix.Core.Sharing.Filters {
    /// <summary>A legal drive, named by its root (such as "C:\").</summary>
    public class BackupCriteriaItemName {
        private string name;

        public BackupCriteriaItemName(string name) {
            this.name = name;
        }

        public string Name {
            get { return name; }
        }
    }

    /// <summary>
    /// The rules for what may be backed up: the drives, attributes, paths, file names and folder
    /// names that are ruled out. A check that fails returns false and names what failed in
    /// detail and the string resource that explains it in resource.
    /// </summary>
    public class BackupCriteria {
        private static BackupCriteria instance = null;

        /// <summary>Hidden folders are refused apart, by FileTest; drive roots are exempt.</summary>
        private const FileAttributes DisallowedAttributes =
            FileAttributes.System | FileAttributes.Temporary | FileAttributes.Offline | FileAttributes.Encrypted;
        private static readonly string[] DisallowedFileNames = { "thumbs.db", "desktop.ini", "pagefile.sys", "hiberfil.sys" };
        private static readonly string[] DisallowedDirectoryNames = { "temp", "tmp", "recycler", "$recycle.bin", "system volume information" };

        private BackupCriteriaItemName[] legalDrives = new BackupCriteriaItemName[0];
        private ArrayList disallowedPaths = new ArrayList();

        private BackupCriteria() {
            // the system's folders, the temporary folder and the program's own data
            foreach (string path in new string[] {
                Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                Environment.GetFolderPath(Environment.SpecialFolder.System),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                Path.GetTempPath(),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Renbelix"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Renbelix") }) {
                if (path != null && path.Length > 0 && Path.IsPathRooted(path)) {
                    disallowedPaths.Add(path.TrimEnd(Path.DirectorySeparatorChar).ToLower() + Path.DirectorySeparatorChar);
                }
            }
        }

        /// <summary>The one set of criteria, with its legal drives read when it is first asked for.</summary>
        public static BackupCriteria Instance {
            get {
                lock (typeof(BackupCriteria)) {
                    if (instance == null) {
                        instance = new BackupCriteria();
                        InitializeLegalDrives(instance);
                    }
                    return instance;
                }
            }
        }

        /// <summary>Reads the drives again: fixed and removable drives that are ready are legal.</summary>
        public static void InitializeLegalDrives(BackupCriteria criteria) {
            ArrayList drives = new ArrayList();
            foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                if ((drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable) && drive.IsReady) {
                    drives.Add(new BackupCriteriaItemName(drive.Name));
                }
            }
            criteria.legalDrives = (BackupCriteriaItemName[])drives.ToArray(typeof(BackupCriteriaItemName));
        }

        public BackupCriteriaItemName[] GetLegalDrives() {
            return legalDrives;
        }

        public bool IsRecognizedDrive(string drive, ref string detail, ref string resource) {
            foreach (BackupCriteriaItemName legal in legalDrives) {
                if (string.Compare(legal.Name, drive, true) == 0) {
                    return true;
                }
            }
            return Refuse(drive, BackupReason.IllegalDrive, ref detail, ref resource);
        }

        /// <summary>Whether a whole drive may be backed up: only a fixed one.</summary>
        public bool IsAllowedDrive(string drive, ref string detail, ref string resource) {
            return new DriveInfo(drive).DriveType == DriveType.Fixed || Refuse(drive, BackupReason.IllegalDrive, ref detail, ref resource);
        }

        public bool IsAllowedAttribute(FileAttributes attributes, ref string detail, ref string resource) {
            return (attributes & DisallowedAttributes) == 0
                || Refuse((attributes & DisallowedAttributes).ToString(), BackupReason.DisallowedType, ref detail, ref resource);
        }

        /// <summary>Paths in or under the system's folders, the temporary folder and the program's data are refused.</summary>
        public bool IsAllowedPath(string path, ref string detail, ref string resource) {
            string lower = path.TrimEnd(Path.DirectorySeparatorChar).ToLower() + Path.DirectorySeparatorChar;
            foreach (string disallowed in disallowedPaths) {
                if (lower.StartsWith(disallowed)) {
                    return Refuse(path, BackupReason.DisallowedPath, ref detail, ref resource);
                }
            }
            return true;
        }

        /// <summary>System files and temporary ones (named "~..." or "*.tmp") are refused.</summary>
        public bool IsAllowedFileName(string name, ref string detail, ref string resource) {
            string lower = name.ToLower();
            return !(lower.StartsWith("~") || lower.EndsWith(".tmp") || Array.IndexOf(DisallowedFileNames, lower) >= 0)
                || Refuse(name, BackupReason.DisallowedFileName, ref detail, ref resource);
        }

        public bool IsAllowedDirectoryName(string name, ref string detail, ref string resource) {
            return Array.IndexOf(DisallowedDirectoryNames, name.ToLower()) < 0
                || Refuse(name, BackupReason.DisallowedDirectoryName, ref detail, ref resource);
        }

        /// <summary>Drive roots may carry the system and hidden attributes, so they pass the attribute test.</summary>
        public bool IsExemptPath(string path, BackupReason reason) {
            return reason == BackupReason.DisallowedType && string.Compare(Path.GetPathRoot(path), path, true) == 0;
        }

        /// <summary>
        /// Whether the folder, and each folder in it, can be read; with a child name only that
        /// child is looked at.
        /// </summary>
        public bool IsAccessibleDirectory(DirectoryInfo directory, string childName, ref string detail) {
            string path = directory.FullName;
            try {
                foreach (FileSystemInfo child in directory.GetFileSystemInfos(childName == null ? "*" : childName)) {
                    path = child.FullName;
                    if (child is DirectoryInfo) {
                        ((DirectoryInfo)child).GetFileSystemInfos();
                    }
                }
                return true;
            } catch (Exception ex) {
                Engine.BenignException(ex, path);
                detail = path;
                return false;
            }
        }

        private static bool Refuse(string what, BackupReason reason, ref string detail, ref string resource) {
            detail = what;
            resource = "BackupCriteria." + reason;
            return false;
        }
    }
}
