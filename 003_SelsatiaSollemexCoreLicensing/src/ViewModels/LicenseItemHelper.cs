/*
 * Supplies display data for license rows: a shared grouping object per device header, plus
 * localized validity and status text and a highlight flag taken from a license query result.
 * Grouping objects are kept in a list for reuse, so repeated requests for the same header text get
 * the same instance. That list is emptied whenever a ClosedProjectEvent is published, so headers
 * from a closed project are not reused for the next one.
 */
namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Model;

    using Prism.Events;

    public class LicenseItemHelper : ILicenseItemHelper
    {
        /// <summary>
        /// Grouping objects handed out so far, matched by their Name text; at most one entry per
        /// name, because an entry is only added when no existing one has that name.
        /// </summary>
        private readonly IList<IGroupingNameWithCommand> commands = new List<IGroupingNameWithCommand>();

        public LicenseItemHelper(IEventAggregator eventAggregator)
        {
            // The lambda captures this instance, so the subscription ties the clearing to the
            // helper's lifetime; after a project closes, the next request creates fresh entries
            // with the commands passed in at that time.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(
                ignore =>
                {
                    this.commands.Clear();
                });
        }

        /// <summary>
        /// Returns the first instance ever created for the computed name; later callers with the
        /// same device text get that instance even if they pass a different command or tooltip,
        /// because those arguments are used only when the entry is created.
        /// </summary>
        public IGroupingNameWithCommand GetGroupingInfo(IPhysicalDeviceModel deviceModel, MacAddress macAddress, ICommand command, string toolTip = null)
        {
            var name = this.GetGroupingText(deviceModel, macAddress) ?? string.Empty;
            var nameWithCommand = this.commands.FirstOrDefault(item => name.Equals(item.Name));
            if (nameWithCommand == null)
            {
                // The third argument records whether a device model was given, so entries built
                // from a bare MAC address are marked differently.
                this.commands.Add(new GroupingNameWithCommand(name, command, deviceModel != null, toolTip));
            }

            // When nothing matched, a second lookup returns the entry just added, so the result is
            // never null.
            return nameWithCommand ?? this.commands.FirstOrDefault(item => name.Equals(item.Name));
        }

        public string GetValidityFromResult(ILicenseInformationResult licenseInformationResult)
        {
            switch (licenseInformationResult.Validity)
            {
                case LicensingValidityType.ValidTo:
                    // Yields null rather than an empty string when the date is missing; the date
                    // is formatted in the current culture's short date pattern.
                    return licenseInformationResult.ValidTo?.ToShortDateString();
                case LicensingValidityType.Unlimited:
                    return Resources.LicenseValidityUnlimited;
                default:
                    return string.Empty;
            }
        }

        public string GetStatusFromResult(ILicenseInformationResult licenseInformationResult)
        {
            switch (licenseInformationResult.Status)
            {
                case LicensingStatusType.Valid:
                    return Resources.LicenseStatusUsageValid;
                case LicensingStatusType.SoonExpired:
                    return Resources.LicenseStatusSoonExpired;
                case LicensingStatusType.Expired:
                    return Resources.LicenseStatusExpired;
                case LicensingStatusType.Invalid:
                    return Resources.LicenseStatusUsageInvalid;
                case LicensingStatusType.Unused:
                    return Resources.LicenseStatusUnused;
                default:
                    return string.Empty;
            }
        }

        public bool GetStatusHighlighted(ILicenseInformationResult licenseInformationResult)
        {
            // Expired, Invalid and SoonExpired are highlighted; Valid, Unused and any other status
            // are not.
            return licenseInformationResult.Status.Equals(LicensingStatusType.Expired)
                   || licenseInformationResult.Status.Equals(LicensingStatusType.Invalid)
                   || licenseInformationResult.Status.Equals(LicensingStatusType.SoonExpired);
        }

        /// <summary>
        /// Picks one of three resource patterns: no device (MAC only), a device without its own MAC
        /// (name only), or a paired device (name and MAC).
        /// </summary>
        private string GetGroupingText(IPhysicalDeviceModel deviceModel, MacAddress macAddress)
        {
            if (deviceModel == null)
            {
                return string.Format(Resources.LicenseManagerDeviceGroupingNoDeviceWithMac, macAddress);
            }
            return string.IsNullOrEmpty(deviceModel.MacAddress) 
                ? string.Format(Resources.LicenseManagerDeviceGrouping, deviceModel.EntityName) 
                : string.Format(Resources.LicenseManagerPairedDeviceGrouping, deviceModel.EntityName, deviceModel.MacAddress);
        }
    }
}
