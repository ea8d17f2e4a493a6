namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.ComponentModel;

    /// <summary>
    /// The converter maps members to the tokens "download", "factoryReset" and "unpair".
    /// </summary>
    [TypeConverter(typeof(CommissioningActionTypeConverter))]
    public enum CommissioningActionType
    {
        Download,
        FactoryReset,
        Unpair,
    }
}
