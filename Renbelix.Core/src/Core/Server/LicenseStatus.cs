namespace Renbelix.Core.Server
{
    /// <summary>
    /// What the appliance says of its license key. It sends the name after a "$" (for example
    /// "$Verified"), so the names are the wire values.
    /// </summary>
    public enum LicenseStatus
    {
        None,
        Rejected,
        Unverified,
        Verified
    }
}
