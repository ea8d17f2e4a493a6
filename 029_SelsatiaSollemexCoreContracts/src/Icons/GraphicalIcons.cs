namespace Selsatia.Sollemex.Core.Contracts.Icons
{
    /// <summary>
    /// Icon ids (as IVisualizationIconResolver resolves them) of the state icons that view models
    /// show beside a device: the lock of a device that refused access and the blocker of a device
    /// that cannot be reached.
    /// </summary>
    public static class GraphicalIcons
    {
        /// <summary>SelsatiaIconGeneralCapsLock.</summary>
        public const int Lock = 156;

        /// <summary>SelsatiaIconGeneralBlocker.</summary>
        public const int NoConnection = 210;
    }
}
