using System;
using System.Collections.Specialized;
using System.IO;
using Renbelix.Util;

namespace Renbelix.Core.Sharing.Filters {
    /// <summary>
    /// File and/or directory filter. Instead of just using file attributes, this will check
    /// for more exceptional characteristics as follows:
    /// 
    /// Files:
    /// Files that are shared with other applications (i.e. office documents).
    /// Files that are somewhat temporary in nature (i.e. *.tmp).
    /// Files that belongs to the system (i.e. thumbs.db).
    /// 
    /// Directories:
    /// Directories that the user don't care (i.e. profile, internet cache, temp, etc.).
    /// Directories that belongs to the system (i.e. system32, winnt, etc.).
    /// Directories that are associated with the machine (i.e. outlook archive).
    /// Directories that cannot be touched by default (i.e. registry, db4o space, etc.).
    /// </summary>
    public class Filter {
        #region Types

        /// <summary>
        /// Flags so that several problems can be returned together, for example System | Hidden =
        /// 10.
        /// </summary>
        [Flags()]
        public enum Results {
            None = 0,
            NonExistent = 1,
            System = 2,
            Temporary = 4,
            Hidden = 8,
            NotFixed = 16,
            AlreadyMonitored = 32,
            ContainsMonitor = 64,
            Encrypted = 128,
            NoAccess = 256,
        }

        #endregion

        #region Private/internal members

        private static string[] _systemFolders = null;
        private static string _tempFolder = null;
        private static string _commonPath = null;
        private static string _localPath = null;

        /// <summary>
        /// Built once and cached; every entry is case-corrected and lower-cased so it can be
        /// prefix-compared with lower-cased paths. Folders that are unset or missing are skipped.
        /// </summary>
        private static string[] SystemFolders {
            get {
                if (_systemFolders == null) {
                    StringCollection paths = new StringCollection();

                    paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.Cookies));
                    paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.History));
                    paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
                    paths.Add(Environment.GetFolderPath(Environment.SpecialFolder.System));
                    // SystemRoot is taken from the environment, so the set depends on the process
                    // environment at first use.
                    paths.Add(Environment.GetEnvironmentVariable("SystemRoot"));

                    StringCollection systemFolders = new StringCollection();

                    foreach (string path in paths) {
                        if (path != null && path != String.Empty) {
                            DirectoryInfo folderInfo = new DirectoryInfo(path);
                            if (folderInfo.Exists) {
                                DirectoryInfo corrected = CorrectCase(folderInfo);
                                if (corrected != null) {
                                    systemFolders.Add(corrected.FullName.ToLower());
                                }
                            }
                        }
                    }

                    _systemFolders = new string[systemFolders.Count];
                    systemFolders.CopyTo(_systemFolders, 0);
                }

                return _systemFolders;
            }
        }

        /// <summary>
        /// TEMP is tried first, then TMP. Result is cached only once it is found to exist, so a
        /// missing folder is looked up again on each call.
        /// </summary>
        private static string TempFolder {
            get {
                if (_tempFolder == null) {
                    string path = Environment.GetEnvironmentVariable("TEMP");
                    if (path == null || path == String.Empty) {
                        path = Environment.GetEnvironmentVariable("TMP");
                    }

                    if (path != null && path != String.Empty) {
                        DirectoryInfo tempInfo = new DirectoryInfo(path);
                        if (tempInfo.Exists) {
                            DirectoryInfo corrected = CorrectCase(tempInfo);
                            if (corrected != null) {
                                _tempFolder = corrected.FullName.ToLower();
                            }
                        }
                    }
                }

                return _tempFolder;
            }
        }

        /// <summary>
        /// Tells whether the path lies under the program's own common or local application data
        /// folder, so the program never backs up or watches its own data.
        /// </summary>
        private static bool IsRenbelix(string path) {
            if (path == null || path.Length == 0)
                return false;

            if (_commonPath == null) {
                _commonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Renbelix");
            }

            if (_localPath == null) {
                _localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Renbelix");
            }

            // Expands short (8.3) names so that the prefix match against the long folder paths
            // works. The comparison is case-sensitive.
            path = PathUtil.GetLongPath(path);

            return (path.StartsWith(_commonPath) || path.StartsWith(_localPath));
        }

        /// <summary>
        /// Returns null on any failure so callers can treat the folder as unusable rather than
        /// crash; the exception is still logged.
        /// </summary>
        private static DirectoryInfo CorrectCase(DirectoryInfo dir) {
            try {
                return DoCorrectCase(dir);
            } catch (Exception ex) {
                Engine.SuspiciousException(ex);
                return null;
            }
        }

        private static DirectoryInfo DoCorrectCase(DirectoryInfo dir) {
            if (dir.Parent != null) {
                // Rebuilds the path from the root down using the on-disk spelling of each name.
                // Throws if a component is missing, which CorrectCase turns into null.
                return new DirectoryInfo(CorrectCase(dir.Parent).GetDirectories(dir.Name)[0].FullName);
            }

            return new DirectoryInfo(dir.FullName);
        }

        #endregion

        #region Static API

        /// <summary>
        /// Check a file and determine what, if any, problems might prevent it from being monitored.
        /// This is a public method that should be called prior to add a File node to a project.
        /// </summary>
        /// <param name="path">The file to check (short file path is allowed).</param>
        /// <returns></returns>
        public static Results CheckFile(string path) {
            FileInfo info = null;

            try {
                // Paths over 260 characters are shortened to their 8.3 form before FileInfo is
                // built, so they do not fail on length.
                info = new FileInfo((path.Length > 260 ? PathUtil.GetShortPath(path) : path));
            } catch(PathTooLongException ptle) {
                throw new ApplicationException("Path too long: path=" + path, ptle);
            }

            return CheckFile(info);
        }

        public static Results CheckFile(FileInfo info) {
            Results result = Results.None;

            FileStream fs;
            if (info.Exists) {
                try {
                    // Opening for read detects access denial; other open errors, such as a sharing
                    // lock, are logged and do not mark the file.
                    fs = new FileStream(info.FullName, FileMode.Open, FileAccess.Read);
                    fs.Close();
                } catch (UnauthorizedAccessException e) {
                    Console.WriteLine(e.Message);
                    result |= Results.NoAccess;
                } catch (Exception e) {
                    Console.WriteLine(e.Message);
                }

                FileAttributes attributes = info.Attributes;
                if ((attributes & FileAttributes.System) != 0) {
                    result |= Results.System;
                }
                if ((attributes & FileAttributes.Hidden) != 0) {
                    result |= Results.Hidden;
                }
                if ((attributes & FileAttributes.Offline) != 0) {
                    result |= Results.NotFixed;
                }
                if ((attributes & FileAttributes.Temporary) != 0) {
                    result |= Results.Temporary;
                }
                if ((attributes & FileAttributes.Encrypted) != 0) {
                    result |= Results.Encrypted;
                }
            } else {
                result |= Results.NonExistent;
            }

            // Attribute problems and nonexistence return at once, so the name checks below run
            // only for plain existing files.
            if (result != Results.None) {
                return result;
            }

            // Name checks are on the lower-cased name, so "~Doc.TMP" counts as temporary and
            // "Thumbs.db" as system.
            string name = info.Name.ToLower();
            if (name.StartsWith("~") ||
              name.EndsWith(".tmp")) {
                result |= Results.Temporary;
            }
            if (name.Equals("thumbs.db") ||
              name == "desktop.ini") {
                result |= Results.System;
            }

            if (result != Results.None) {
                return result;
            }

            if (IsRenbelix(info.FullName)) {
                result |= Results.System;
            }

            return result;
        }

        /// <summary>
        /// Check a folder and determine what, if any, problems might prevent it from being monitored.
        /// This is a public method that should be called prior to add a Folder node to a project.
        /// </summary>
        /// <param name="path">The folder to check (short file path is allowed).</param>
        /// <returns></returns>
        public static Results CheckFolder(string path) {
            return CheckFolder(new DirectoryInfo(path));
        }

        public static Results CheckFolder(DirectoryInfo info) {
            // do not allow drives not recognized by the DriveInfo.DriveType
            string detail = null;
            string resource = null;
            // The root of the folder is checked first; an unrecognised drive is reported as
            // NotFixed, with no other flags.
            if (!BackupCriteria.Instance.IsRecognizedDrive(info.Root.FullName, ref detail, ref resource)) {
                return Results.NotFixed;
            }

            Results result = Results.None;

            // make it case sensitive
            info = CorrectCase(info);

            if (info != null && info.Exists) {
                if ((info.Attributes & FileAttributes.System) != 0) {
                    result |= Results.System;
                }
                if ((info.Attributes & FileAttributes.Hidden) != 0) {
                    result |= Results.Hidden;
                }
                if ((info.Attributes & FileAttributes.Offline) != 0) {
                    result |= Results.NotFixed;
                }
                if ((info.Attributes & FileAttributes.Temporary) != 0) {
                    result |= Results.Temporary;
                }
            } else {
                result |= Results.NonExistent;
            }

            if (result != Results.None) {
                return result;
            }

            string name = info.Name.ToLower();
            string path = info.FullName.ToLower();

            // highly suspicious patterns
            if (name == "temp" || name == "tmp" || (TempFolder != null && path.StartsWith(TempFolder))) {
                result |= Results.Temporary;
            }

            if (result != Results.None) {
                return result;
            }

            // Prefix match, so every subfolder of a system folder is also refused.
            foreach (string folder in SystemFolders) {
                if (path.StartsWith(folder)) {
                    result |= Results.System;
                    break;
                }
            }

            if (result != Results.None) {
                return result;
            }

            // The Renbelix path must not be a part of the backup path
            if (IsRenbelix(info.FullName)) {
                result |= Results.System;
            }

            if (result != Results.None) {
                return result;
            }

            return result;
        }

        #endregion
    }
}
