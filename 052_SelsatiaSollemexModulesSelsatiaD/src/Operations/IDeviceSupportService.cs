namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations;
using Selsatia.Sollemex.Core.Contracts.Package;

/// <summary>
/// Reports an unsupported device only by throwing; returning normally means the package model
/// passed the check.
/// </summary>
public interface IDeviceSupportService
{
    /// <summary>
    /// Prüft, ob das Gerät unterstützt wird.
    /// </summary>
    /// <param name="model">Das Modell des Geräts aus dem Paket.</param>
    void ThrowExceptionIfNotSupported(IPackageDeviceModel model);
}
