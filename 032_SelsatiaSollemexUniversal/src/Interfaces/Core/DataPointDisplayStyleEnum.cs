namespace Selsatia.Sollemex.Universal.Interfaces.Core
{
    /// <summary>
    /// Where a data point's address is shown relative to its name.
    /// </summary>
    public enum DataPointDisplayStyleEnum
    {
        ShowAddressAfterName,
        ShowAddressBeforeName
    }
}
