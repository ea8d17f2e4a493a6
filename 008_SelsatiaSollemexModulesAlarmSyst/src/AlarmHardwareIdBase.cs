namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    /// <summary>
    ///     Hardware Id representation
    /// </summary>
    public abstract class AlarmHardwareIdBase
    {
        /// <summary>
        ///     formatted string representation
        /// </summary>
        public abstract override string ToString();
    }
}
