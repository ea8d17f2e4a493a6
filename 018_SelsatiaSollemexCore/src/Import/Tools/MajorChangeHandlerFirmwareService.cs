/*
 * Opens a binary entry's stream as a read-only zip archive and has the package factory build a
 * device model from it, logging a summary of what was loaded. It also composes a package id from
 * an XML entry's device type and firmware version plus a hardware version.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.Tools
{
  internal sealed class MajorChangeHandlerFirmwareService : IMajorChangeHandlerFirmwareService
  {
    #region Fields

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandlerFirmwareService));

    private readonly IPackageFactory packageFactory;

    private readonly IZipFile createZipFile;

    #endregion Fields

    #region Constructors

    public MajorChangeHandlerFirmwareService(IPackageFactory packageFactory, IZipFile createZipFile)
    {
      this.packageFactory = packageFactory;
      this.createZipFile = createZipFile;
    }

    #endregion Constructors

    #region Methods

    public IPackageDeviceModel LoadFirmwareFromBinEntry(IBinEntry entry)
    {
      // Opens the archive in Read mode only, so its contents cannot be modified here.
      var zip = this.createZipFile.Open(entry.Stream, ZipArchiveMode.Read, false);

      // The second argument to CreateDevice is passed as null.
      var device = this.packageFactory.CreateDevice(zip, null);
      // The debug summary calls Count() on the sub-device, tag, channel definition and datapoint
      // definition collections, and reports whether Errors is non-null.
      Log.Debug($"Loaded {device.SubDevices.Count()} sub devices" + $"with System type {device.SystemType} and " + $"with amount of {device.Tags.Count()} tags and " + $"with amount of {device.ChannelDefinitionCollection.Count()} channel definitions and" + $"with amount of {device.DataPointDefinitionCollection.Count()} datapoint definitions and" +
        (device.Errors != null ? "with errors" : "without erros") + "for " + device.PackageId + ".");
      return device;
    }

    /// <summary>
    /// Joins the three parts with hyphens. For example, DeviceType "A", FirmwareVersion "2.1" and
    /// the default hardware "10" give "A-2.1-10". A null element value concatenates as an empty
    /// string.
    /// </summary>
    public string ReadPackageId(IXmlEntry deviceEntry, string hardwareVersion = "10")
    {
      return deviceEntry.GetElementValue<string>("DeviceType") + "-" + deviceEntry.GetElementValue<string>("FirmwareVersion") + "-" + hardwareVersion;
    }

    #endregion Methods
  }
}
