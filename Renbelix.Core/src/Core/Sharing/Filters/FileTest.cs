using System;
using System.IO;
using System.Globalization;
using Renbelix;
using Renbelix.Util;
namespace Renbelix.Core.Sharing.Filters {
    /// <summary>Represents filter used to test if given path could be backed up.</summary>
    [Serializable()]
    public class FileTest {
        /// <summary>Determines whether the specified item is of a recognized drive.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">Returns the specific reason for minus result.</param>
        /// <param name="resource">Returns the name of the detailed reason.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item is legal; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasLegalDrive(FileSystemItem item, ref string detail, ref string resource) {
            // The drive list is initialised before it is queried, so this can be called without a
            // prior CheckAllowedBackup.
            BackupCriteria.InitializeLegalDrives(BackupCriteria.Instance);
            return BackupCriteria.Instance.IsRecognizedDrive(item.Drive, ref detail, ref resource);
        }

        /// <summary>Determines whether the specified path is of a recognized type.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">Returns the specific reason for result.</param>
        /// <param name="resource">Returns the name of the detailed reason.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item has an allowed type; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasAllowedType(FileSystemItem item, ref string detail, ref string resource) {
            return BackupCriteria.Instance.IsAllowedAttribute(item.Attributes, ref detail, ref resource);
        }

        /// <summary>Determines whether the specified item is of a recognized name.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">Returns the specific reason for result.</param>
        /// <param name="resource">Returns the name of the detailed reason.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item is known to exists; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasAllowedDirectoryName(FileSystemItem item, ref string detail, ref string resource) {
            // Tests only the last folder name; the rest of the path is covered by IsAllowedPath
            // and by the recursive ancestor check.
            return BackupCriteria.Instance.IsAllowedDirectoryName(item.Directory.Name, ref detail, ref resource);
        }

        /// <summary>Determines whether the specified item has allowed file name. File has either name or extension.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">Returns the specific reason for result.</param>
        /// <param name="resource">Returns the name of the detailed reason.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item has allowed file name; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasAllowedFileName(FileSystemItem item, ref string detail, ref string resource) {
            return BackupCriteria.Instance.IsAllowedFileName(item.File.Name, ref detail, ref resource);
        }

        /// <summary>Determines whether the given path is a valid backup input by checking the file path.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">Returns the specific reason for result.</param>
        /// <param name="resource">Returns the name of the detailed reason.</param>
        /// <returns>
        /// 	<c>true</c> if the path is of an allowed directory or file name or extension; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAllowedPath(FileSystemItem item, ref string detail, ref string resource) {
            return BackupCriteria.Instance.IsAllowedPath(item.FullPath, ref detail, ref resource);
        }

        /// <summary>Determines whether the specified item has allowed path for backup.</summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item allowed for backup; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAllowedBackup(FileSystemItem item) {
            // With no ancestor the recursive parent check is skipped, so only the item itself is
            // tested.
            return CheckAllowedBackup(item, null, null).Legal;
        }

        public static bool IsAllowedBackup(FileSystemItem item, string ancestor) {
            string detail = string.Empty;
            return IsAllowedBackup(item, ancestor, ref detail);
        }

        /// <summary>Determines whether the specified item has allowed path for backup.</summary>
        /// <param name="item">The item.</param>
        /// <param name="detail">The detail.</param>
        /// <returns>
        /// 	<c>true</c> if the specified item allowed for backup; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAllowedBackup(FileSystemItem item, string ancestor, ref string detail) {
            // detail is left untouched when the item is legal, so the caller's initial value
            // survives a pass.
            BackupStanding result = CheckAllowedBackup(item, ancestor, null);
            if (!result.Legal) {
                detail = result.Detail;
            }

            return result.Legal;
        }

        /// <summary>
        /// Unlike the static overloads, a directory is refused here with NotAFile before any other
        /// test runs.
        /// </summary>
        public BackupStanding CheckAllowedFile(FileSystemItem item) {
            if (!item.IsFile()) {
                return new BackupStanding(BackupReason.NotAFile, item.FullPath);
            }

            return CheckAllowedBackup(item, null, null);
        }

        /// <summary>Checks whether the item is a valid backup input.</summary>
        /// <param name="item">The item.</param>
        /// <param name="ancestorPath">The ancestor path.</param>
        /// <param name="childName">Name of the child.</param>
        /// <returns>True if it is eligible for backup; otherwise false.</returns>
        public static BackupStanding CheckAllowedBackup(FileSystemItem item, string ancestorPath, string childName) {
            BackupCriteria criteria = BackupCriteria.Instance;
            // Drive rules must be loaded before IsRecognizedDrive below, which reads them.
            BackupCriteria.InitializeLegalDrives(criteria);

            BackupStanding result = BackupStanding.Allowed;

            // if a directory is access denied so it passed the attribute filter
            // associate these fail together to reason accessed denied. Especially in
            // auto mode which manager directory as input it is nice to have this information
            // right away instead of having the assumption that it is legal to backup.
            try {
                // The probe lists folders under the item's own path and reports any access denial
                // before the attribute filter, which such a folder would otherwise pass.
                FileSystemItem dir = new FileSystemItem(item.Path, FileSystemItem.Type.Directory);
                dir.Directory.GetDirectories();
            } catch (Exception ex) {
                // Only access denial is matched, by message text, so other failures such as a
                // missing path fall through to the checks below. Messages in another language will
                // not match.
                if (ex.Message.StartsWith("Access is denied") || ex.Message.StartsWith("Access to the path")) {
                    return new BackupStanding(BackupReason.InaccessibleDirectory, item.FullPath, "BackupCriteria.InaccessibleDirectory");
                }
            }

            string detail = string.Empty;
            string resource = string.Empty;

            // Hidden directories are refused early, except drive roots, which can carry the hidden
            // attribute.
            if (item.IsDirectory() && item.IsHidden() && !item.IsRootPath()) {
                return new BackupStanding(BackupReason.DisallowedType, item.FullPath, "BackupCriteria.HiddenType");
            }

            // directory root pseudo path (i.e. c:\) 
            if (!criteria.IsRecognizedDrive(item.Drive, ref detail, ref resource)) {
                return new BackupStanding(BackupReason.IllegalDrive, detail, resource);
            }

            // DriveInfo.DriveType filter for root paths.
            if (item.IsRootPath() && !criteria.IsAllowedDrive(item.Drive, ref detail, ref resource)) {
                return new BackupStanding(BackupReason.IllegalDrive, detail, resource);
            }

            // Existence is tested only after the drive checks, so a path on an unknown drive
            // reports IllegalDrive rather than DoesNotExist.
            if (!item.Exists) {
                return new BackupStanding(BackupReason.DoesNotExist, item.FullPath, "BackupCriteria.NonExistent");
            }

            // file or directory attribute is subject to be filtered.
            // filter directory and file attribute.
            if (!HasAllowedType(item, ref detail, ref resource)) {
                // An exempt path passes despite a disallowed attribute, and the pass is traced
                // with the reason.
                if (!criteria.IsExemptPath(item.FullPath, BackupReason.DisallowedType)) {
                    return new BackupStanding(BackupReason.DisallowedType, detail, resource);
                }
                Tracer.FormatIf(Tracer.ACCEPTANCE, "Path {0} with type {1} allowed for backup.", item.FullPath, detail);
            }

            if (!IsAllowedPath(item, ref detail, ref resource)) {
                return new BackupStanding(BackupReason.DisallowedPath, detail, resource);
            }

            if (ancestorPath != null) {
                // Case-insensitive prefix match on the first ancestorPath.Length characters; for
                // example, ancestor "C:\Docs" accepts "c:\docs\a.txt". The match is textual, so
                // "C:\Docs" also accepts "C:\Docs2\a.txt".
                if (string.Compare(ancestorPath, 0, item.FullPath, 0, ancestorPath.Length, true, CultureInfo.CurrentCulture) != 0) {
                    return new BackupStanding(BackupReason.UnknownAncestor, ancestorPath);
                }
            }

            // see what to do about the directory...
            if (item.IsFile()) {
                if (!HasAllowedFileName(item, ref detail, ref resource)) {
                    return new BackupStanding(BackupReason.DisallowedFileName, detail, resource);
                }

                // if the suppied ancestor is not provided do not do the radical (heavy weight) check
                if (ancestorPath != null) {
                    // by having this recursive call on the directory drill down we can actually
                    // verify that the path has no illegal names and attributes illegal to recognize.
                    FileSystemItem dirItem = new FileSystemItem(FPath.For(item.File.DirectoryName), FileSystemItem.Type.Directory);
                    // Recurses on the parent folder, passing the file name as childName. Any
                    // failure there is reported as DisallowedAncestor with the parent's detail.
                    result = CheckAllowedBackup(dirItem, ancestorPath, item.Name);
                    if (!result.Legal) {
                        return new BackupStanding(BackupReason.DisallowedAncestor, result.Detail, result.ResourceName);
                    }
                }
            } else {
                // Repeats the drive check by way of HasLegalDrive, which reinitialises the drive
                // list first.
                if (!HasLegalDrive(item, ref detail, ref resource)) {
                    return new BackupStanding(BackupReason.IllegalDrive, detail, resource);
                }

                if (!HasAllowedDirectoryName(item, ref detail, ref resource)) {
                    return new BackupStanding(BackupReason.DisallowedDirectoryName, detail, resource);
                }

                // directory items needs to have its child scanned to recognize that
                // there are no invalid path names and attributes to acknowledge further.
                if (!IsAccessibleDirectory(item, childName, ref detail)) {
                    // resource still holds whatever the earlier checks left in it, since the
                    // accessibility test sets only detail.
                    return new BackupStanding(BackupReason.InaccessibleDirectory, detail, resource);
                }
            }

            return BackupStanding.Allowed;
        }

        public static bool IsAccessibleDirectory(FileSystemItem item, string childName, ref string detail) {
            return BackupCriteria.Instance.IsAccessibleDirectory(item.Directory, childName, ref detail);
        }
    }
}
