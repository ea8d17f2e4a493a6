/*
 * Combines the license items of every injected provider into one observable collection and manages
 * license files. It adds licenses from local files, adds them from a connected device, and removes
 * licenses whose MAC address matches no paired device. The device path runs from
 * AddLicensesFromDeviceAndShowNotifier to AddLicenseFromDevice. That method checks the device id,
 * then the connection's offline, authorization and readable states in that order, asks the device
 * to refresh its licenses, and only then downloads the raw files into licenseModelService. The
 * resulting ILicenseAddResult goes to ShowLicenseAddResult, which maps its status to an error,
 * warning or information notification.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Licensing.Services
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    /// <summary>
    /// An interface to access all <see cref="ILicenseInformationProvider" /> who are providers of model data which will be shown on the licenses overwie page.<br />
    /// Provides services to add new licenses and manage general actions on licenses.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Readability")]
    public class LicenseService : NotifyBindableBase, ILicenseService
    {
        /// <summary>
        /// The ISO 639-1 two-letter language code of English (en) which serves as a fallback in case the language itself is not translated.
        /// </summary>
        private const string LanguageFallback = "en";

        /// <summary>
        /// The string that is marking the position in the license message where the feature name will be placed.
        /// </summary>
        private const string LicenseFeatureIdentifier = "{feature}";

        private readonly ILicenseModelService licenseModelService;

        private readonly IStatefulConnectionPool statefulConnectionPool;

        private readonly IErrorLocalizationService errorLocalizationService;

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly IAsyncResultNotifier asyncResultNotifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseService"/> class.
        /// </summary>
        /// <param name="licenseInformationProviders">The providers who provide models for the licenses.</param>
        /// <param name="licenseModelService">The service for handling, adding and deleting licenses.</param>
        /// <param name="statefulConnectionPool">Provides stateful connections for devices.</param>
        /// <param name="errorLocalizationService">The service handling localization of device error messages.</param>
        /// <param name="devicesCollectionProvider">A provider instance containing all the devices.</param>
        /// <param name="asyncResultNotifier">Service to show async result info messages.</param>
        public LicenseService(
            IEnumerable<ILicenseInformationProvider> licenseInformationProviders,
            ILicenseModelService licenseModelService,
            IStatefulConnectionPool statefulConnectionPool,
            IErrorLocalizationService errorLocalizationService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IAsyncResultNotifier asyncResultNotifier)
        {
            this.licenseModelService = licenseModelService;
            this.statefulConnectionPool = statefulConnectionPool;
            this.errorLocalizationService = errorLocalizationService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.asyncResultNotifier = asyncResultNotifier;

            // Each provider's LicenseItems collection is passed in as one source of the aggregated
            // collection exposed through LicenseItems.
            this.LicenseItems = new AggregatedObservableCollection<ILicenseItemViewModel>(
                licenseInformationProviders.Select(p => p.LicenseItems));
        }

        /// <inheritdoc/>
        public IObservableCollection<ILicenseItemViewModel> LicenseItems { get; }

        /// <inheritdoc/>
        public ILicenseAddResult Add(string[] fileNames)
        {
            // Each file is opened read-only. ToArray opens all of them before Add is called, so an
            // exception from any FileStream constructor propagates and licenseModelService.Add is
            // never reached.
            var files = fileNames
                .Select(fileName => new FileStream(fileName, FileMode.Open, FileAccess.Read))
                .ToArray();

            return this.licenseModelService.Add(files);
        }

        /// <inheritdoc/>
        public async void AddLicensesFromDeviceAndShowNotifier(IPhysicalDeviceModel physicalDeviceModel)
        {
            // The device read is awaited, and its result is always turned into a notification
            // rather than returned. Callers of this async void method cannot await completion.
            this.ShowLicenseAddResult(await this.AddLicenseFromDevice(physicalDeviceModel));
        }

        /// <inheritdoc/>
        public void FindAndDeleteUnusedLicenses()
        {
            // The paired devices' MAC addresses are captured once into an array, so the
            // per-license check below does not re-query the provider.
            var pairedMacAddresses = this.devicesCollectionProvider.GetAllPairedDevices().Select(device => device.MacAddress).ToArray();
            // A license is unused when its Mac equals none of the paired addresses. For example,
            // with paired A and B, a license for C is selected. With no paired devices, every
            // license is selected.
            var unusedLicenses = this.licenseModelService.Licenses.Where(license =>
                !pairedMacAddresses.Any(deviceMacAddress => license.Mac.Equals(deviceMacAddress))).ToArray();
            this.licenseModelService.DeleteUnusedLicenses(unusedLicenses);
        }

        /// <summary>
        /// Add licenses by reading the files from device.
        /// </summary>
        /// <param name="physicalDeviceModel">Device model.</param>
        /// <returns>Task result.</returns>
        private async Task<ILicenseAddResult> AddLicenseFromDevice(IPhysicalDeviceModel physicalDeviceModel)
        {
            // An empty DeviceId is treated as an unpaired device and fails before any connection
            // lookup.
            if (string.IsNullOrEmpty(physicalDeviceModel.DeviceId))
            {
                return new LicenseAddResult(LicenseAddResultEnum.Failed, new[]
                {
                    Resources.LicenseOverviewErrorDeviceUnpaired,
                }, new ILicenseModel[] { });
            }

            var statefulDeviceConnection = this.statefulConnectionPool.GetConnection(physicalDeviceModel.DeviceId);
            // A null connection skips every state check below and ends at the final
            // DeviceNotAvailable result.
            if (statefulDeviceConnection?.IsOffline == true)
            {
                return new LicenseAddResult(LicenseAddResultEnum.Failed, new[]
                {
                    Resources.LicenseOverviewErrorDeviceOffline,
                }, new ILicenseModel[] { });
            }

            // An unauthorized connection triggers an authorization check. Only a cancelled check
            // returns early; otherwise the IsReadable test below decides whether reading proceeds.
            if (statefulDeviceConnection?.IsUnauthorized == true)
            {
                // ReSharper disable once RedundantArgumentDefaultValue >> We use it for readability
                var authorizationResult = await statefulDeviceConnection.CheckAuthorizationAsync(true).ConfigureAwait(false);
                if (authorizationResult.Canceled)
                {
                    return new LicenseAddResult(LicenseAddResultEnum.Cancelled, Enumerable.Empty<string>(), new ILicenseModel[] { });
                }
            }

            // The device is asked to refresh its licenses before the raw files are fetched. If
            // that refresh fails, nothing is downloaded.
            if (statefulDeviceConnection?.IsReadable == true)
            {
                var refreshLicensesResponse = await statefulDeviceConnection.RefreshLicensesOnDevice().ConfigureAwait(false);
                if (!refreshLicensesResponse.Success)
                {
                    // The device error code is formatted into a string. A missing Result or Error
                    // gives an empty code string for the lookup.
                    var localizedErrorCodeMessage = await this.errorLocalizationService.GetLocalizedMessageOrDefaultAsync(physicalDeviceModel.PackageId, SelsatiaDeviceErrorType.GdsApi, $@"{refreshLicensesResponse.Result?.Error?.Code}", true)
                        .ConfigureAwait(false);

                    // The message falls back in order: localized text, then the device's own error
                    // text, then the generic busy message.
                    var refreshErrorMessage = localizedErrorCodeMessage.LocalizationSucceeded
                        ? localizedErrorCodeMessage.LocalizedText
                        : refreshLicensesResponse.Result?.Error?.Text ?? Resources.LicenseOverviewErrorDeviceBuisy;

                    // A refresh failure is returned with status NotAvailable rather than
                    // Failed. ShowLicenseAddResult still shows both as errors.
                    return new LicenseAddResult(LicenseAddResultEnum.NotAvailable, new[]
                    {
                        refreshErrorMessage,
                    }, new ILicenseModel[] { });
                }

                var getLicensesResponse =
                    await statefulDeviceConnection.GetRawLicenseFiles()
                        .ConfigureAwait(false);
                // On success, only entries that are IGdsLicenseData are kept. Each entry's byte
                // array is wrapped in a MemoryStream and handed to the same model-service Add used
                // for files.
                if (getLicensesResponse.Success)
                {
                    Stream[] streams = getLicensesResponse.Result.Licenses.OfType<IGdsLicenseData>()
                        .Select(licenseResult => (Stream)new MemoryStream(licenseResult.Data)).ToArray();

                    return this.licenseModelService.Add(streams);
                }

                // The download failure uses the same localization lookup as the refresh failure.
                // Its last fallback is the unknown-error message instead of the busy message.
                var localizedMessage = await this.errorLocalizationService.GetLocalizedMessageOrDefaultAsync(physicalDeviceModel.PackageId, SelsatiaDeviceErrorType.GdsApi, $@"{getLicensesResponse.Result?.Error?.Code}", true)
                    .ConfigureAwait(false);

                var getErrorMessage = localizedMessage.LocalizationSucceeded
                    ? localizedMessage.LocalizedText
                    : getLicensesResponse.Result?.Error?.Text ?? Resources.LicenseOverviewErrorUnknown;

                return new LicenseAddResult(LicenseAddResultEnum.Failed, new[]
                {
                    getErrorMessage,
                }, new ILicenseModel[] { });
            }

            // Reached when no connection exists or the connection is not readable.
            return new LicenseAddResult(LicenseAddResultEnum.Failed, new[]
            {
                Resources.DeviceNotAvailable,
            }, new ILicenseModel[] { });
        }

        /// <summary>
        /// Notify if new licenses were added.
        /// </summary>
        /// <param name="addResult">Result of adding licenses.</param>
        private void ShowLicenseAddResult(ILicenseAddResult addResult)
        {
            // A null result or the Cancelled status matches no case, so nothing is shown to the
            // user.
            switch (addResult?.Status)
            {
                case LicenseAddResultEnum.Failed:
                    {
                        // Duplicate messages are removed and the rest are joined with newlines;
                        // for example, "x", "y", "x" becomes "x\ny". With no messages, an empty
                        // error notification is still sent.
                        this.asyncResultNotifier.Notify(addResult.Messages.Any() ? addResult.Messages.Distinct().Aggregate((message, line) => message + "\n" + line) : string.Empty, InfoMessageEventLevel.Error);

                        break;
                    }

                // NotAvailable is reported exactly like Failed, at error level.
                case LicenseAddResultEnum.NotAvailable:
                {
                        this.asyncResultNotifier.Notify(addResult.Messages.Any() ? addResult.Messages.Distinct().Aggregate((message, line) => message + "\n" + line) : string.Empty, InfoMessageEventLevel.Error);

                        break;
                    }

                case LicenseAddResultEnum.Partial:
                    {
                        // The distinct messages are followed by the added-licenses summary.
                        // Because the summary is always appended, Aggregate always has at least
                        // one element to join.
                        var allMessages = addResult.Messages.Distinct()
                            .Concat(new[] { this.GetLocalizedNameOfResult(addResult) }).Aggregate(
                                (message, line) => message + "\n" + line);
                        if (!string.IsNullOrWhiteSpace(allMessages))
                        {
                            this.asyncResultNotifier.Notify(allMessages, InfoMessageEventLevel.Warning);
                        }

                    break;
                }

                case LicenseAddResultEnum.Success:
                    {
                        // Success shows only the summary, and only when that summary is not blank.
                        var info = this.GetLocalizedNameOfResult(addResult);
                        if (!string.IsNullOrWhiteSpace(info))
                        {
                            this.asyncResultNotifier.Notify(info, InfoMessageEventLevel.Information);
                        }

                    break;
                }
            }
        }

        /// <summary>
        /// Gets the localized name of result.
        /// </summary>
        /// <param name="addResult">The add result.</param>
        /// <returns>Return the localized name of result.</returns>
        private string GetLocalizedNameOfResult(ILicenseAddResult addResult)
        {
            // An empty Content yields the no-new-licenses message, which Partial and Success then
            // display.
            if (!addResult.Content.Any())
            {
                return Resources.NoNewLicensesAddedMessage;
            }

            if (addResult.Content.Count() == 1)
            {
                // The display name is looked up first for the current UI language's two-letter
                // code, then for "en", and finally falls back to Feature. For example, under "de"
                // with only an "en" entry, the English name is used.
                var localizedNames = addResult.Content.First().LocalizedName;
                string licenseDisplayName =
                    localizedNames?.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) == true
                        ? localizedNames[System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName]
                        : localizedNames?.ContainsKey(LanguageFallback) == true
                            ? localizedNames[LanguageFallback]
                            : addResult.Content.First().Feature;

                // The {feature} placeholder in the resource text is replaced with the chosen
                // display name.
                return Resources.LicenseAddedMessage.Replace(LicenseFeatureIdentifier, licenseDisplayName);
            }

            // With two or more licenses, their count fills the format resource; for example, 3
            // added licenses are formatted as 3.
            return string.Format(Resources.SeveralLicensesAdded, addResult.Content.Count());
        }
    }
}
