namespace Renbelix.Core.Sharing.Filters {
    /// <summary>Why an item can't be backed up; None when it can.</summary>
    public enum BackupReason {
        None,
        DoesNotExist,
        NotAFile,
        IllegalDrive,
        DisallowedType,
        DisallowedPath,
        DisallowedFileName,
        DisallowedDirectoryName,
        DisallowedAncestor,
        UnknownAncestor,
        InaccessibleDirectory,
        Restoring,
    }
}
