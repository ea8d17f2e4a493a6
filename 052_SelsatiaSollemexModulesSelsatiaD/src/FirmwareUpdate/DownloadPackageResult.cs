/*
 * Outcome of a package download: a success flag, the package model, and any exception. The
 * internal setters mean only this assembly fills it.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
	public class DownloadPackageResult : IDownloadPackageResult
	{
		public bool Success { get; internal set; }

		public IPackageDeviceModel Package { get; internal set; }

		public Exception Exception { get; internal set; }
	}
}
