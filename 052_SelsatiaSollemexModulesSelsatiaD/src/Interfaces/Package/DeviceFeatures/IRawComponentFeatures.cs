namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    /// <summary>
    /// Raw features of one component of a feature definitions document.
    /// </summary>
    public interface IRawComponentFeatures
    {
    }
}
