namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Universal.Converter;

    /// <summary>
    /// Describes the installation system of a KNX terminal element.
    /// </summary>
    [TypeConverter(typeof(CustomEnumTypeConverterBase<SystemIdEnum>))]
    public enum SystemIdEnum
    {
        /// <summary>
        /// KNX system.
        /// </summary>
        Knx = 1,

        /// <summary>
        /// digitalSTROM system.
        /// </summary>
        DigitalStrom = 2,

        /// <summary>
        /// Standard installation.
        /// </summary>
        StandardInstallation = 3,

        /// <summary>
        /// free@home system.
        /// </summary>
        FreeAtHome = 5,

        /// <summary>
        /// Eldat system.
        /// </summary>
        Eldat = 8,

        /// <summary>
        /// WAGO light management system.
        /// </summary>
        WagoLichtmanagement = 14,

        /// <summary>
        /// LUXORliving system.
        /// </summary>
        LuxorLiving = 15,

        /// <summary>
        /// Universal system.
        /// </summary>
        Universal = 16,

        /// <summary>
        /// Sonos system.
        /// </summary>
        Sonos = 17,
    }
}
