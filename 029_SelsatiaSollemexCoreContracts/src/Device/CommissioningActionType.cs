namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.ComponentModel;

    /// <summary>
    /// The converter maps members to their names in lower camel case ("download", "factoryReset", "unpair" ...).
    /// </summary>
    [TypeConverter(typeof(CommissioningActionTypeConverter))]
    public enum CommissioningActionType
    {
        Download,
        FactoryReset,
        Unpair,
        // Actions of the older commissioning module (Sollemex.Modules.Commissioning)
        Connect, Reset, DeepReset, ErrorDuringUnpair, UnpairUpdate, Update, Commission, ImportItem, ExportItem, NotSet,
    }
}
