namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    /// <summary>
    /// TypeCode is a part of the hardware id; RawHardwareId holds the whole value unparsed.
    /// </summary>
    public interface IAlarmHardwareId
    {
        /// <summary>
        /// Gets the type code of a devices interface (e.g. 0C for Taster KNX).
        /// </summary>
        string TypeCode { get; }

        /// <summary>
        /// Raw alarm hardware id
        /// </summary>
        string RawHardwareId { get; }

        /// <summary>
        /// Returns TRUE for virtual Control Units ("CU_*")
        /// </summary>
        /// <returns></returns>
        bool IsControlUnit();
    }
}
