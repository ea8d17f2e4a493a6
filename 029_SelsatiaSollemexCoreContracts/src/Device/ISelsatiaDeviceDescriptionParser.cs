namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Turns a raw device description document into an ISelsatiaDeviceDescription.
    /// </summary>
    public interface ISelsatiaDeviceDescriptionParser
    {
        /// <summary>
        /// Parse an xml document into an ISelsatiaDeviceDescription object
        /// </summary>
        ISelsatiaDeviceDescription Parse(string selsatiaDeviceDescriptionDocument);
    }
}
