namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Kind of a change that the configuration service reports.
    /// </summary>
    public enum EventType
    {
        Add
    }
}
