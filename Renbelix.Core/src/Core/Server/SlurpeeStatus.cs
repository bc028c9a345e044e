namespace Renbelix.Core.Server
{
    /// <summary>
    /// The state of the Slurpee's connection to the appliance. The client calls a connection that
    /// is up UP.
    /// </summary>
    public enum SlurpeeStatus
    {
        Idle,
        Connecting,
        Connected,
        UP = Connected,
        ConnectError
    }
}
