/*
 * Keeps an in-memory list of license models for the currently opened project and imports new
 * license files into it. The list is built lazily from the project's license file collection, and
 * an observer on that collection adds or removes models as files change. New files go through the
 * license model factory and are checked for failures and duplicate Uuids. Only the remaining
 * models are written to the repository, with one change-log entry. Closing a project drops the
 * list, so the next access rebuilds it for whichever project is open then.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Selsatia.Sollemex.Core.Licensing.Services
{
    public class LicenseModelService : NotifyBindableBase, ILicenseModelService
    {
        /// <summary>
        /// Placeholders in the "license already exists" resource message; each is replaced with the
        /// matching license property before logging.
        /// </summary>
        private const string VendorIdentifier = "{vendor}";
        private const string DomainIdentifier = "{domain}";
        private const string FeatureIdentifier = "{feature}";
        private const string MacAddressIdentifier = "{macaddress}";
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(LicenseModelService));
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ILicenseModelFactory licenseModelFactory;
        private readonly ILicenseInformationHelper licenseInformationHelper;
        /// <summary>
        /// Stays null until Licenses or Initialize runs, and is set back to null when a project
        /// closes.
        /// </summary>
        private SelsatiaObservableCollection<ILicenseModel> licenseModels;

        public LicenseModelService(IRepositoryFactory repositoryFactory,
                                   ICurrentProjectProvider currentProjectProvider,
                                   ILicenseModelFactory licenseModelFactory,
                                   IEventAggregator eventAggregator,
                                   ILicenseInformationHelper licenseInformationHelper)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.licenseModelFactory = licenseModelFactory;
            this.licenseInformationHelper = licenseInformationHelper;

            // The event argument is ignored; any ClosingProjectEvent discards the cached list.
            eventAggregator.GetEvent<ClosingProjectEvent>()
                           .Subscribe((args) => { OnProjectClosing(); });
        }

        /// <inheritdoc />
        public IObservableCollection<ILicenseModel> Licenses
        {
            get
            {
                // A null list means nothing has loaded since construction or since the last
                // project closed, so the list is rebuilt from the repository here.
                if (licenseModels == null)
                {
                    Initialize();
                }

                return licenseModels;
            }
        }

        /// <inheritdoc />
        public void Initialize()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var openProject = currentProjectProvider.GetCurrentOpenedProject();

                // The license files are read as a child collection of the opened project; this
                // same collection is then observed for later changes.
                var licenseStorage = repository.GetChildCollection<IFileModel>(openProject, Universal.Types.QualifiedName.Licenses);

                var collectionObserverFactory = new CollectionObserverFactory();

                // The observer keeps licenseModels in step with file additions and removals after
                // the initial load below; each call to Initialize registers one more observer.
                collectionObserverFactory.Observe(licenseStorage)
                                         .OnChangeDo(OnLicenseCollectionChanged)
                                         .Register(this);

                // An existing list is cleared and refilled instead of replaced, so code already
                // holding the collection returned by Licenses sees the reload.
                if (licenseModels == null)
                {
                    licenseModels = new SelsatiaObservableCollection<ILicenseModel>();
                }
                else
                {
                    licenseModels.Clear();
                }

                // Files the factory cannot turn into a model are skipped without error; a null
                // storage collection gives an empty list.
                licenseModels.AddRange(licenseStorage?.Select(file => { return licenseModelFactory.Create(file); })
                                                     ?.Where(result => result.Success)
                                                     ?.Select(result => result.Content) ?? Array.Empty<ILicenseModel>());
            }
        }

        /// <inheritdoc />
        public ILicenseAddResult Add(Stream[] licenseFiles)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Each stream is parsed against the currently opened project; ToArray makes sure
                // every stream is read before the results are evaluated.
                var licenseResults = licenseFiles.Select(fileStream =>
                                                         {
                                                             return licenseModelFactory.Create(currentProjectProvider.GetCurrentOpenedProject(), fileStream);
                                                         }).ToArray();

                // The returned result carries the overall status and messages for every input, but
                // its Content holds only the new, non-duplicate models.
                var result = EvaluateCreationResults(licenseResults);

                // Only the filtered models are created in the repository; failed and duplicate
                // files are never stored.
                result.Content.ForEach(repository.Create);

                // One model gives a change-log entry naming its feature. Two models with features
                // A and B give the plural entry with "A, B". With no models, SaveChanges is not
                // called and nothing is persisted.
                if (result.Content.Count() == 1)
                {
                    repository.SaveChanges("ChangeLogLicensingAddedLicenseManually", new LocalizationElement(result.Content.FirstOrDefault()?.Feature));
                }
                else if (result.Content.Any())
                {
                    var licenses = result.Content.Select(license => license.Feature).Aggregate((message, add) => $"{message}, {add}");
                    repository.SaveChanges("ChangeLogLicensingAddedLicensesManually", new LocalizationElement(licenses));
                }

                return result;
            }
        }

        /// <inheritdoc />
        public void DeleteUnusedLicenses(ILicenseModel[] licenses)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Every given model is deleted in one repository session and committed as a single
                // change-log entry.
                licenses.ForEach(licenseModel => { repository.Delete(licenseModel); });
                repository.SaveChanges("ChangelogLicenseCleanUp");
            }
        }

        /// <inheritdoc />
        public bool IsLicenseExisting(IPhysicalDeviceModel deviceModel, string domain, string feature, string vendor = "selsatia")
        {
            // A license counts only if its MAC equals the device's MAC and its vendor, domain and
            // feature all match the arguments exactly.
            var matchingLicenses = licenseModels?.Where(license => CheckMacAddressesMatching(deviceModel, license) && IsLicenseMatching(license, vendor, domain, feature))
                                               .ToArray();
            // An empty match set answers false right away, without asking the helper for a status.
            if (matchingLicenses != null && !matchingLicenses.Any())
            {
                return false;
            }

            var licenseStatus = licenseInformationHelper.GetStatus(matchingLicenses);

            // Valid, Unlimited and Trial statuses count as an existing license; every other status
            // gives false.
            switch (licenseStatus)
            {
                case LicensingStatusType.Valid:
                case LicensingStatusType.Unlimited:
                    return true;
                default:
                    return licenseStatus == LicensingStatusType.Trial;
            }
        }

        private bool CheckMacAddressesMatching(IPhysicalDeviceModel deviceModel, ILicenseModel license)
        {
            // Both MAC values must be non-empty, so a device or license without a MAC never
            // matches.
            return !string.IsNullOrEmpty(deviceModel?.MacAddress) && !string.IsNullOrEmpty(license?.Mac?.ToString()) && license.Mac.Equals(deviceModel.MacAddress);
        }

        private bool IsLicenseMatching(ILicenseModel license, string vendor, string domain, string feature)
        {
            return license != null &&
                   license.Vendor.Equals(vendor) &&
                   license.Domain.Equals(domain) &&
                   license.Feature.Equals(feature);
        }

        private ILicenseAddResult EvaluateCreationResults(ILicenseCreationResult[] licenseCreationResults)
        {
            // Success flags are taken from every creation result, duplicates included, so
            // duplicates do not change the overall status.
            var isValid = licenseCreationResults.Select(creation => creation.Success).ToArray();
            // Messages from all results are kept, failures included, minus blank ones.
            var messages = licenseCreationResults.Select(creation => creation.Message).Where(msg => !string.IsNullOrWhiteSpace(msg)).ToList();

            var licenseModels = licenseCreationResults.Select(creation =>
                                                              {
                                                                  if (!creation.Success)
                                                                  {
                                                                      return null;
                                                                  }

                                                                  return creation.Content;
                                                              })
                                                      .Where(lic => lic != null)
                                                      .ToArray();

            IList<ILicenseModel> filteredLicenses = new List<ILicenseModel>();

            // Duplicates are found by Uuid, both against the project's licenses and against
            // earlier models in this batch. If the same license appears twice in one import, the
            // first copy is kept. Duplicates are only written to the debug log and do not appear
            // in the result messages.
            foreach (var licenseModel in licenseModels)
            {
                if (ProjectContainsLicense(licenseModel) || CollectionContainsLicense(filteredLicenses, licenseModel))
                {
                    Log.Debug(Resources.Resources.LicenseOverviewWarningLicenseAllreadyExist.Replace(VendorIdentifier, licenseModel.Vendor)
                                       .Replace(DomainIdentifier, licenseModel.Domain)
                                       .Replace(FeatureIdentifier, licenseModel.Feature)
                                       .Replace(MacAddressIdentifier, licenseModel.Mac.ToString()));
                }
                else
                {
                    filteredLicenses.Add(licenseModel);
                }
            }

            var containsSuccessfulLicense = isValid.Any(value => value);

            // Examples: three successes give Success, one success and one failure give Partial,
            // and two failures give Failed. An empty input also gives Success, because All is true
            // over no values.
            return new LicenseAddResult(isValid.All(value => value) ? LicenseAddResultEnum.Success :
                                        containsSuccessfulLicense ? LicenseAddResultEnum.Partial :
                                        LicenseAddResultEnum.Failed,
                                        messages, filteredLicenses);
        }

        private bool ProjectContainsLicense(ILicenseModel licenseModel)
        {
            // Going through Licenses rather than the field can trigger Initialize, so the check
            // also works before the list was ever loaded.
            return CollectionContainsLicense(Licenses, licenseModel);
        }

        private bool CollectionContainsLicense(IEnumerable<ILicenseModel> collection, ILicenseModel licenseModel)
        {
            return collection.Any(projectLicense => projectLicense.Uuid.Equals(licenseModel.Uuid));
        }

        private void OnLicenseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            var action = args.Action;

            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New files are turned into models the same way as in Initialize; files the
                    // factory rejects are left out.
                    var addedFiles = args.NewItems.OfType<IFileModel>();
                    licenseModels.AddRange(addedFiles.Select(file => licenseModelFactory.Create(file))
                                                     .Where(result => result.Success)
                                                     .Select(result => result.Content));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removedFiles = args.OldItems.OfType<IFileModel>();
                    // Models are matched to removed files by comparing the inner Id values. The
                    // array is built first so the list is not changed while it is being
                    // enumerated.
                    var licensesToRemove = licenseModels.Where(license => removedFiles.Any(file => license.Id.Id.Equals(file.Id.Id))).ToArray();
                    licenseModels.RemoveRange(licensesToRemove);
                    // Reset, Replace and Move notifications are not handled, so after them the
                    // list may no longer match the stored files until Initialize runs again.
                    break;
            }
        }

        private void OnProjectClosing()
        {
            // Setting the field to null makes the next Licenses access call Initialize against
            // whichever project is open then.
            licenseModels = null;
        }
    }
}
