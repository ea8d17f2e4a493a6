namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Defines the interface for a view model of a connection status icon that also
    /// reflects the SDA connection state.
    /// </summary>
    public interface ISdaConnectionStatusViewModel
    {
        /// <summary>
        /// Gets a value indicating whether the visual indicator
        /// representing the SDA connection state should be shown in addition to the
        /// normal connection state.
        /// </summary>
        /// <value>
        /// <c>true</c> if the visual indicator for the SDA connection status should be shown;
        /// otherwise, <c>false</c>.
        /// </value>
        bool ShowSdaInstantControl { get; }

        /// <summary>
        /// Shows a hint to install the plugin for improved cloud connectivity.
        /// </summary>
        void ShowHint();
    }
}
