namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    /// Checks a device name entered by the user.
    /// </summary>
    public interface IDeviceNameValidator
    {
        /// <summary>
        /// Whether the name is acceptable.
        /// </summary>
        bool IsValid(string name);
    }
}
