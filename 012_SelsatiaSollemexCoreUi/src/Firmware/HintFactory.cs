/*
 * Composes the short parenthesised hint shown next to a firmware catalog entry. The text depends
 * on three things: whether the package must be downloaded, whether the entry is selectable, and
 * whether the view model has a non-blank Variation. Unselectable entries take their reason from
 * the configuration validator.
 */
namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    using System;
    using Contracts;
    using Contracts.Device;
    using Resources;

    internal class HintFactory : IHintFactory
    {
        private readonly IComponentVersions componentVersions;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private const string NewVersionIdentifier = "{version}";

        public HintFactory(IComponentVersions componentVersions, IObvobexConfigurationValidator obvobexConfigurationValidator)
        {
            this.componentVersions = componentVersions;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
        }

        public string Create(IFirmwareUpdateCatalogViewModel viewModel, bool checkForObvobexMinVersion)
        {
            return CreateUpdateHint(viewModel, checkForObvobexMinVersion);
        }

        /// <summary>
        /// Same as the other overload, with checkForObvobexMinVersion left false.
        /// </summary>
        public string Create(IFirmwareUpdateCatalogViewModel viewModel)
        {
            return CreateUpdateHint(viewModel);
        }

        /// <summary>
        /// Returns null for a package that is neither downloadable nor has a variation.
        /// </summary>
        private string CreateUpdateHint(IFirmwareUpdateCatalogViewModel viewModel, bool checkForObvobexMinVersion = false)
        {
            if (viewModel.IsDownloadable)
            {
                var downloadHint = Resources.FirmwareUpdateCatalogDownloadRequiredHint;
                var size = viewModel.DownloadSize;
                var sizeDefined = !String.IsNullOrEmpty(size);

                if (viewModel.IsSelectable)
                {
                    if (this.DeviceHasSuffix(viewModel))
                    {
                        // For example, variation "B" and size "12" give "(B, 12 MB " followed by
                        // the download hint and a closing parenthesis. With an empty size the MB
                        // part is dropped.
                        return sizeDefined
                            ? $"({viewModel.Variation}, {size} MB {downloadHint})"
                            : $"({viewModel.Variation}, {downloadHint})";
                    }

                    return sizeDefined
                        ? $"({size} MB {downloadHint})"
                        : $"({downloadHint})";
                }

                // Downloadable but unselectable entries show the incompatibility reason, prefixed
                // by the variation when there is one.
                if (this.DeviceHasSuffix(viewModel))
                {
                    return $"({viewModel.Variation}, {GetRequiredObvobexOrDeviceIsIncompatible(viewModel, checkForObvobexMinVersion)})";
                }

                return $"({GetRequiredObvobexOrDeviceIsIncompatible(viewModel, checkForObvobexMinVersion)})";
            }
            else if (this.DeviceHasSuffix(viewModel))
            {
                // Without a download, only entries with a variation get a hint: the variation
                // alone when selectable, or the variation with the reason when not.
                if (!viewModel.IsSelectable)
                {
                    return $"({viewModel.Variation}, {GetRequiredObvobexOrDeviceIsIncompatible(viewModel, checkForObvobexMinVersion)})";
                }
                return $"({viewModel.Variation})";
            }

            return null;
        }

        /// <summary>
        /// checkForObvobexMinVersion is accepted but the reason comes solely from the configuration
        /// validator.
        /// </summary>
        private string GetRequiredObvobexOrDeviceIsIncompatible(IFirmwareUpdateCatalogViewModel viewModel, bool checkForObvobexMinVersion)
        {
            return this.obvobexConfigurationValidator.GetIncompatibilityReason(viewModel.Model);
        }

        private bool DeviceHasSuffix(IFirmwareUpdateCatalogViewModel viewModel)
        {
            // The null-conditional makes a null view model count as having no suffix.
            return !String.IsNullOrWhiteSpace(viewModel?.Variation);
        }
    }
}
