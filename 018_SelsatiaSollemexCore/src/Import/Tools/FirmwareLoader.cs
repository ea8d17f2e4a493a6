/*
 * Static helpers, marked Obsolete, for firmware package data found during import. LoadFirmware
 * reads a binary entry's bytes as an in-memory zip opened read-only and has the package factory
 * build a device model from it. It logs the model's sub device, tag, channel definition and data
 * point definition counts, its system type and whether Errors is set. ReconstructPackageId
 * rebuilds a package id from a device entry's type and firmware version.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Import.Tools
{
	[Obsolete]
	internal static class FirmwareLoader
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger("FirmwareLoader");

		public static IPackageDeviceModel LoadFirmware(IBinEntry entry, IPackageFactory packageFactory, IZipFile zipFileHelper)
		{
			// The memory stream and zip are disposed when the method returns, after the factory
			// has built the model.
			using (MemoryStream stream = new MemoryStream(entry.GetContent()))
			using (IZipFile zip = zipFileHelper.Open(stream, ZipArchiveMode.Read))
			{
				IPackageDeviceModel device = packageFactory.CreateDevice(zip);
				// Each Count() enumerates its collection just to build this debug message.
				Log.Debug(string.Format("Loaded {0} sub devices", device.SubDevices.Count()) +
					string.Format("with System type {0} and ", device.SystemType) +
					string.Format("with amount of {0} tags and ", device.Tags.Count()) +
					string.Format("with amount of {0} channel definitions and", device.ChannelDefinitionCollection.Count()) +
					string.Format("with amount of {0} datapoint definitions and", device.DataPointDefinitionCollection.Count()) +
					$"{(device.Errors != null ? "with errors" : "without erros")}" +
					$"for {device.PackageId}.");

				return device;
			}
		}

		public static string ReconstructPackageId(IXmlEntry deviceEntry)
		{
			string deviceType = deviceEntry.GetElementValue<string>("DeviceType");
			string firmwareVersion = deviceEntry.GetElementValue<string>("FirmwareVersion");
			string hardwareVersion = "10";
			// Example: DeviceType "X" and FirmwareVersion "2.1" give "X-2.1-10", and the last part
			// is always the fixed literal "10".
			return deviceType + "-" + firmwareVersion + "-" + hardwareVersion;
		}
	}
}
