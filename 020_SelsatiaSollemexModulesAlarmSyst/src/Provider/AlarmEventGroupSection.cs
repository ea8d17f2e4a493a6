namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    /// <summary>
    /// Event Group Section
    /// </summary>
    public enum AlarmEventGroupSection
    {
        /// <summary>
        /// Sections that alarm events are grouped under.
        /// </summary>
        States,
        Alarm,
        Event
    }
}
