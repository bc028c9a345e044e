using System;

namespace Renbelix.Core.Server
{
    /// <summary>
    /// What is known of a discovered appliance. The client calls a detected appliance Visible.
    /// InstallNeeded and Update are flags of the client's own that the core never sets.
    /// </summary>
    [Flags]
    public enum RenbelixState
    {
        None = 0,
        Detected = 1,
        Visible = Detected,
        Licensed = 2,
        Authorized = 4,
        InstallNeeded = 8,
        Update = 16
    }
}
