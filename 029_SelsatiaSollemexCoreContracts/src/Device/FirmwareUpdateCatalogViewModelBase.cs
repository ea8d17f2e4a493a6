/*
 * Base view model exposing a firmware package's display data for a catalog list. Subclasses decide
 * selectability and set compatibility and hint text. The constructor computes the variation label
 * and sort index once and tolerates null services.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public abstract class FirmwareUpdateCatalogViewModelBase : IFirmwareUpdateCatalogViewModel
    {
        protected FirmwareUpdateCatalogViewModelBase(
            IPackageInformation model,
            IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator,
            IPackageDisplayInformationService packageDisplayInformationService)
        {
            this.Model = model;

            Variation = packageDisplayInformationService?.GetDisplayInformation(model.PackageId)?.Variation ?? string.Empty;
            // Sort index is the calculator's minimum for the package's firmware version, or 0 when
            // the calculator or its result is null.
            SuffixSortIndex = firmwareVersionRangeCalculator?.CalculateMinimum(model?.FirmwareVersion) ?? 0;
        }

        public IPackageInformation Model { get; }

        public bool IsCompatible { get; protected set; }

        public int SuffixSortIndex { get; }

        public string Variation { get; }

        public abstract bool IsSelectable { get; }

        /// <summary>
        /// Falls back to version 0.0 when there is no model or no version.
        /// </summary>
        public Version FirmwareVersion => this.Model?.FirmwareVersion ?? new Version(0, 0);

        public string HintText { get; protected set; }

        public bool IsDownloadable => this.Model is IDownloadablePackage;

        public string DownloadSize
        {
            get
            {
                // Packages that are not downloadable, or whose size is zero or less, show no size;
                // otherwise 12.5 formats as "12.50" in the current UI culture.
                if (!(this.Model is IDownloadablePackage package && package.Size > 0))
                {
                    return string.Empty;
                }

                return ((IDownloadablePackage)this.Model)?.Size.ToString("##0.00", CultureInfo.CurrentUICulture);
            }
        }

        public string ObvobexMinVersion => this.Model?.ObvobexConfigurationMinVersion?.ToShortString();

        public SystemTypeEnum SystemType => this.Model.SystemType;
    }
}
