namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    /// <summary>
    /// Names of feature toggles that the code reads by key (nameof(FeatureTogglesKeys.X)).
    /// </summary>
    public enum FeatureTogglesKeys
    {
        /// <summary>
        /// Shows the raw device connection state instead of its localized text.
        /// </summary>
        ShowAllDeviceStates,

        /// <summary>
        /// Lists devices of invalid types in the firmware update center too.
        /// </summary>
        ShowInvalidDevicesInUpdateCenter
    }
}
