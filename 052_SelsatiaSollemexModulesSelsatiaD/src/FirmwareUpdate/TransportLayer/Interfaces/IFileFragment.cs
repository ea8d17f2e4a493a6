namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.Interfaces
{
    using System.Security.Cryptography;

    /// <summary>
    /// A piece of a firmware file as it is sent to the device: target path, position and the hash over its length and data.
    /// </summary>
    public interface IFileFragment
    {
        string RemoteFilePath { get; }

        long Offset { get; }

        HashAlgorithm Hash { get; }
    }
}
