namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Limits of the sequences area; it carries none yet.
    /// </summary>
    public interface IDeviceConstraintSequences
    {
    }
}
