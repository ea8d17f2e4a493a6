namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// Declares all members required by non-generic environments like xaml data bindings.
    /// </summary>
    public interface IAlarmComponentProfileViewModel
    {
        /// <summary>
        /// Position of this profile in its list.
        /// </summary>
        int Index { get; }

        string Name { get; }
    }
}
