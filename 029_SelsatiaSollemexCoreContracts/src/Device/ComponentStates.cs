namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// The first five values run from 0; the rest have fixed numbers from 999 on, apart from the
    /// ordinary flow.
    /// </summary>
    public enum ComponentStates
    {
        /// <summary>
        ///     Wird angezeigt wenn die Konfiguration gestartet ist. Bzw. wenn das Gerät noch nicht behandelt wurde.
        /// </summary>
        Waiting,

        /// <summary>
        ///     Wird angezeigt wenn eine Konfiguration ausgeführt wird.
        /// </summary>
        Configure,

        /// <summary>
        ///     Erfolgreiche Konfigurationen werden angezeigt.
        /// </summary>
        Success,

        /// <summary>
        ///     Wird angezeigt wenn bei der Konfiguration ein Fehler aufgetreten ist.
        /// </summary>
        Error,

        /// <summary>
        ///     Wird angezeigt wenn eine Konfiguration abgebrochen wurde.
        /// </summary>
        Canceled,

        /// <summary>
        /// Fixed values from here on; they do not follow on from Canceled.
        /// </summary>
        NotToConfigure = 999,
        NotSupported = 1000,
        ErrorInLine = 1001,
        DeviceNotAvailable = 1002,
        NoBusAddress = 1003
    }
}
