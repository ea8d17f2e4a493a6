namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    /// <summary>
    /// Marks a magnetic door or window contact.
    /// </summary>
    public interface IMagneticContact
    {
    }
}
