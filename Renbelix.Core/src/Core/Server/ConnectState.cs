namespace Renbelix.Core.Server
{
    /// <summary>
    /// Where ConnectionManager stands in finding, licensing and connecting to an appliance. The
    /// client names some of these states otherwise; each of its names is the same value as the
    /// core's name for that state.
    /// </summary>
    public enum ConnectState
    {
        /// <summary>
        /// Not a state ConnectionManager reaches: the client leaves its appliance list as it is.
        /// </summary>
        Inherit,
        /// <summary>
        /// Nothing selected, and no appliance found to select.
        /// </summary>
        NoSelectNoDetect,
        NoDetect = NoSelectNoDetect,
        /// <summary>
        /// An appliance is selected, but it does not answer discovery.
        /// </summary>
        SelectNoDetect,
        NoSelect = SelectNoDetect,
        /// <summary>
        /// Nothing selected, and several appliances found to choose from.
        /// </summary>
        NoSelectMultiDetect,
        Multiple = NoSelectMultiDetect,
        Discovering,
        /// <summary>
        /// The selected appliance answers, but no license key is held for it.
        /// </summary>
        NeedLicense,
        License = NeedLicense,
        /// <summary>
        /// A key has been sent; waiting for the appliance to report on it.
        /// </summary>
        SettingLicense,
        Validating = SettingLicense,
        Connecting,
        Connected,
        Plugged = Connected,
        Online = Connected,
        ConnectError
    }
}
