/*
 * Builds one entry of a firmware update list from package information, deciding whether it can be
 * picked and which hint to show beside it. One constructor checks the package against a parent
 * update item: it takes the variation text from the downloadable collection and compatibility from
 * device type revisions, and leaves the entry selectable. The other checks the package against the
 * device's current firmware version, running two validators before comparing versions. Both end in
 * the hint builders below.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public abstract class FirmwareUpdateCatalogViewModelBase : IFirmwareUpdateCatalogViewModel
    {
        /// <summary>
        /// Placeholder in the newer-version resource text that CreateObvobexMinVersionHint replaces
        /// with the minimum configuration version.
        /// </summary>
        private const string NewVersionIdentifier = "{version}";

        protected FirmwareUpdateCatalogViewModelBase(IPackageInformation model, IFirmwareUpdateItemModel parentFirmwareUpdateItemModel, IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator, Func<string, IDeviceType> createDeviceType, IDownloadableDevicePackageCollection downloadableDevicePackageCollection)
        {
            Model = model;
            // Empty when the collection has no variation for this package, so DeviceHasSuffixText
            // is false and hints carry no variation part.
            MetaInformation = downloadableDevicePackageCollection[model.PackageId]?.Variation ?? string.Empty;
            // A null device type for the package gives false through the null-coalescing;
            // otherwise the entry is compatible when the two revisions are equal.
            IsCompatible = createDeviceType(model.Type)?.Revision.Equals(createDeviceType(parentFirmwareUpdateItemModel.Type)?.Revision) ?? false;
            SuffixSortIndex = firmwareVersionRangeCalculator.CalculateMinimum(model.FirmwareVersion);
            IsSelectable = true;
            // Must run last, because CreateUpdateHint reads MetaInformation and IsCompatible set
            // above.
            HintText = CreateUpdateHint();
        }

		protected FirmwareUpdateCatalogViewModelBase(IPackageInformation model, Version currentDeviceVersion, IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator, IDeviceVersionValidator deviceVersionValidator, IObvobexConfigurationValidator obvobexConfigurationValidator)
		{
			Model = model;
			SuffixSortIndex = firmwareVersionRangeCalculator.CalculateMinimum(model.FirmwareVersion);
			IsSelectable = false;
			// An older device version takes precedence over a configuration mismatch. Versions are
			// compared only when both validators pass, and that comparison may turn IsSelectable
			// back on.
			HintText = !deviceVersionValidator.Validate(model)
				? Resources.Resources.FirmwareUpdateUnavailableOlderObvobexVersion
				: !obvobexConfigurationValidator.Validate(model)
					? CreateObvobexMinVersionHint(model)
					: CreateUpdateHintAndUpdateSelectable(currentDeviceVersion);
		}

        public IPackageInformation Model { get; }

        public bool IsSelectable { get; private set; }

        public int SuffixSortIndex { get; }

        public string MetaInformation { get; }

        public Version FirmwareVersion => Model.FirmwareVersion;

        public string HintText { get; }

        public bool IsCompatible { get; private set; }

        public bool IsDownloadable => Model is IDownloadablePackage;

        private bool DeviceHasSuffixText => !string.IsNullOrWhiteSpace(MetaInformation);

        private string CreateUpdateHintAndUpdateSelectable(Version currentDeviceVersion = null)
        {
            // A missing current version counts as an upgrade; for example, current 1.2 and package
            // 1.3 give a selectable entry with the normal update hint.
            if (currentDeviceVersion == null || currentDeviceVersion < FirmwareVersion)
            {
                IsSelectable = true;
                return CreateUpdateHint();
            }
            // The version already in use is not selectable, and the hint says it is in use. Older
            // versions fall through as downgrades and stay unselectable.
            if (currentDeviceVersion == FirmwareVersion)
            {
                IsSelectable = false;
                return Resources.Resources.FirmwareUpdateUnavailableInUse;
            }
            return Resources.Resources.FirmwareUpdateUnavailableDowngrade;
        }

        private string CreateUpdateHint()
        {
            // Example: a downloadable package with MetaInformation "Pro" and size 12.5 gives
            // "(Pro, 12.50 MB " plus the download hint and ")", using the decimal mark of the
            // current UI culture.
            if (IsDownloadPackage(out var downloadText, out var downloadSize))
            {
                var hasDownloadSize = !string.IsNullOrEmpty(downloadSize);
                if (DeviceHasSuffixText)
                {
                    if (!hasDownloadSize)
                    {
                        return string.IsNullOrEmpty(downloadText)
                            ? "(" + MetaInformation + ")"
                            : "(" + MetaInformation + ", " + downloadText + ")";
                    }
                    return "(" + MetaInformation + ", " + downloadSize + " MB " + downloadText + ")";
                }
                if (!hasDownloadSize)
                {
                    return string.IsNullOrEmpty(downloadText)
                        ? null
                        : "(" + downloadText + ")";
                }
                return "(" + downloadSize + " MB " + downloadText + ")";
            }
            // downloadText is always empty here, so only a variation text leads into this branch;
            // for incompatible hardware, the notice comes before the variation.
            if (DeviceHasSuffixText || !string.IsNullOrEmpty(downloadText))
            {
                return IsCompatible
                    ? "(" + (MetaInformation ?? downloadText) + ")"
                    : "(" + Resources.Resources.IncompatibleHardware + ", " + MetaInformation + ")";
            }
            return null;
        }

        private bool IsDownloadPackage(out string downloadText, out string downloadSize)
        {
            if (Model is IDownloadablePackage model)
            {
                downloadText =
                    Resources.Resources.FirmwareUpdateCatalogDownloadRequiredHint;
                // A zero size leaves downloadSize empty, so the hint drops the "MB" part; the zero
                // test uses the invariant culture, while the displayed text uses the UI culture.
                downloadSize = model.Size.ToString(CultureInfo.InvariantCulture) != "0"
                    ? model.Size.ToString("##0.00", CultureInfo.CurrentUICulture)
                    : string.Empty;
                return true;
            }
            downloadText = string.Empty;
            downloadSize = string.Empty;
            return false;
        }

	    private string CreateObvobexMinVersionHint(IPackageInformation model)
	    {
		    // If no minimum version is set, the placeholder is replaced by nothing and disappears
		    // from the text.
		    return Resources.Resources.FirmwareUpdateUnavailableNewerObvobexVersion
			    .Replace(NewVersionIdentifier, model.ObvobexConfigurationMinVersion?.ToShortString());
	    }
	}

}
