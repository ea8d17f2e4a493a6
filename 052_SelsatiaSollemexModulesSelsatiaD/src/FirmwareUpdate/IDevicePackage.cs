/*
 * A disposable firmware package that exposes its firmware description, its release notes and the
 * files it contains as streams.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.IO;

    public interface IDevicePackage : IDisposable
    {
        string FirmwareDescription { get; }

        string ReleaseNotes { get; }

        Stream GetFile(string filePath);
    }
}
