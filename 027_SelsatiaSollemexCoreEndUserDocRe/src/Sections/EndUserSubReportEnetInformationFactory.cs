/*
 * Builds the list of function names shown in the eNet end-user sub-report. GetDevicePackages turns
 * every physical device into its package definition. GetEnetFunctionDefinitions maps each function
 * type URN to the distinct channel ids that sit in the "eNet" group. GetEnetFunctions keeps the
 * service's functions whose Urn and ChannelTypeId appear in that map and wraps each EntityName.
 * CreateReportSource and CanShowSubReport each repeat the whole computation, and nothing is cached
 * between calls.
 */
using log4net;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public class EndUserSubReportEnetInformationFactory : IEndUserSubReportEnetInformationFactory
    {
        #region static fields

        /// <summary>
        /// Used only to report physical devices whose package definition cannot be found.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EndUserSubReportEnetInformationFactory));

        #endregion

        /// <summary>
        /// Matched against channel groups ignoring case, so "ENET" or "enet" qualify too.
        /// </summary>
        private const string EnetGroup = "eNet";

        /// <summary>
        /// Supplies the candidate functions; the two fields below turn devices into the package
        /// definitions that say which of them count as eNet.
        /// </summary>
        private readonly IFunctionService functionService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        #region constructors and destructor

        public EndUserSubReportEnetInformationFactory(
            IFunctionService functionService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.functionService = functionService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        #endregion

        public EndUserSubReportEnetDataSource CreateReportSource()
        {
            return new EndUserSubReportEnetDataSource()
            {
                EnetFunctions = GetEnetFunctions()
            };
        }

        /// <summary>
        /// Builds the full function list just to test for emptiness, so calling this and
        /// CreateReportSource does the work twice.
        /// </summary>
        public bool CanShowSubReport()
        {
            return GetEnetFunctions().Any();
        }

        private GenericStringDataSource CreateStringDataSource(IFunctionModel functionModel)
        {
            // Only the entity name is carried into the report.
            return new GenericStringDataSource()
            {
                Text = functionModel.EntityName
            };
        }

        private IList<GenericStringDataSource> GetEnetFunctions()
        {
            // GetDevicePackages is an iterator, so device lookup and its error logging happen here
            // when the array is filled.
            IPackageDeviceModel[] devicePackages = GetDevicePackages().ToArray();

            if (devicePackages != null)
            {
                IDictionary<string, string[]> enetFunctionIdentifier = GetEnetFunctionDefinitions(devicePackages);

                if (enetFunctionIdentifier != null)
                {
                    return
                        functionService.GetFunctions()
                            .Where(function => this.IsEnetFunction(enetFunctionIdentifier, function))
                            .Select(CreateStringDataSource)
                            .ToList();
                }
            }

            return new List<GenericStringDataSource>();
        }

        private bool IsEnetFunction(IDictionary<string, string[]> enetFunctionIdentifier, IFunctionModel functionModel)
        {
            // Example: with map {"urn:a": ["ch1","ch2"]}, a function with Urn "urn:a" and
            // ChannelTypeId "ch2" matches. Urn "urn:b" fails the lookup. Both the key lookup and
            // the id check are case-sensitive, unlike the group test.
            return enetFunctionIdentifier.TryGetValue(functionModel.Urn, out string[] enetFunctions) && enetFunctions.Contains(functionModel.ChannelTypeId);
        }

        private IEnumerable<IPackageDeviceModel> GetDevicePackages()
        {
            // ToArray snapshots the devices before the lazy loop starts yielding.
            foreach (IPhysicalDeviceModel physicalDevice in this.devicesCollectionProvider.GetAllPhysicalDevices().ToArray())
            {
                if (physicalDevice.PackageId != null)
                {
                    IPackageDeviceModel packageDeviceModel = this.availableDevicePackageCollection[physicalDevice.PackageId];

                    if (packageDeviceModel != null)
                    {
                        yield return packageDeviceModel;
                        // The continue skips the error log, so only devices with no PackageId or
                        // no matching package are logged.
                        continue;
                    }
                }

                Log.Error("Failed to find firmware for '" + physicalDevice.EntityName + "'.");
            }
        }

        private IDictionary<string, string[]> GetEnetFunctionDefinitions(params IPackageDeviceModel[] devicePackages)
        {
            IDictionary<string, ICollection<string>> enetFunctionsByType = new Dictionary<string, ICollection<string>>();

            foreach (IPackageDeviceModel device in devicePackages)
            {
                foreach (IPackageSubDeviceModel subDevice in device.SubDevices)
                {
                    foreach (IPackageFunctionModel function in subDevice.Functions)
                    {
                        // Functions without a type URN are skipped, since the URN is the map key.
                        if (string.IsNullOrEmpty(function.TypeUrn) == false)
                        {
                            // OfType drops channels that are not function-channel models.
                            foreach (IPackageFunctionChannelModel functionChannel in function.Channels.OfType<IPackageFunctionChannelModel>())
                            {
                                // A null group counts as no match through ?? false. Channels with
                                // an empty id are ignored.
                                if ((functionChannel.Group?.Equals(EnetGroup, System.StringComparison.InvariantCultureIgnoreCase) ?? false) && string.IsNullOrEmpty(functionChannel.Id) == false)
                                {
                                    if (enetFunctionsByType.ContainsKey(function.TypeUrn) == false)
                                    {
                                        enetFunctionsByType.Add(function.TypeUrn, new List<string>());
                                    }

                                    // Keeps each channel id once per type even when several
                                    // devices or sub-devices declare the same function.
                                    if (enetFunctionsByType[function.TypeUrn].Contains(functionChannel.Id) == false)
                                    {
                                        enetFunctionsByType[function.TypeUrn].Add(functionChannel.Id);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No eNet channels anywhere yields an empty dictionary, which makes GetEnetFunctions
            // return an empty list.
            return enetFunctionsByType.ToDictionary(entry => entry.Key, entry => entry.Value.ToArray());
        }
    }
}
