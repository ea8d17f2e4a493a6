/*
 * Maps a raw versions model onto a PackageVersionsModel by converting each optional raw entry into
 * an Entry that holds only its type and version. A null raw model gives a null result, and each
 * missing raw entry stays null in the output. The components-state version is the only field with
 * a fallback: it prefers one raw entry and uses a second when the first is absent.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class VersionsFactory : IVersionsFactory
    {
        /// <summary>
        /// Each property is filled by its own ConvertEntry call, so every non-null source yields a
        /// fresh Entry object.
        /// </summary>
        public PackageVersionsModel Create(RawVersionsModel versionsRawModel)
        {
            if (versionsRawModel != null)
            {
                // DualTecMappings is read twice, for DualTecMappings and for ChannelMappings, so
                // those two properties carry equal type and version values in separate Entry
                // instances.
                return new PackageVersionsModel
                {
                    LogicEngine = ConvertEntry(versionsRawModel.LogicEngine),
                    LogicNodeApi = ConvertEntry(versionsRawModel.LogicNodeApi),
                    Gds = ConvertEntry(versionsRawModel.Gds),
                    GdsApi = ConvertEntry(versionsRawModel.GdsApi),
                    ConfigurationService = ConvertEntry(versionsRawModel.ConfigurationService),
                    FirmwareUpdateXmlRpc = ConvertEntry(versionsRawModel.FirmwareUpdateXmlRpc),
                    DevicePluginDescription = ConvertEntry(versionsRawModel.DevicePluginDescription),
                    Applications = ConvertEntry(versionsRawModel.ObvobexApplications),
                    ObvobexDeviceDefinition = ConvertEntry(versionsRawModel.ObvobexDevice),
                    Definitions = ConvertEntry(versionsRawModel.ObvobexDefinitions),
                    DeviceDefinition = ConvertEntry(versionsRawModel.ObvobexDeviceDefinition),
                    AlarmComponents = ConvertEntry(versionsRawModel.ObvobexAlarmComponents),
                    Functions = ConvertEntry(versionsRawModel.ObvobexFunctions),
                    Components = ConvertEntry(versionsRawModel.ObvobexComponents),
                    GdsComponentsState = TryGetCurrentComponentStateVersionOrGetOldDcsVersion(versionsRawModel),
                    GdsDeviceChannelComponentsState = ConvertEntry(versionsRawModel.GdsDeviceChannelComponentsState),
                    DualTecMappings = ConvertEntry(versionsRawModel.DualTecMappings),
                    Errors = ConvertEntry(versionsRawModel.ObvobexErrors),
                    CrossDeviceFeatures = ConvertEntry(versionsRawModel.CrossDeviceFeatures),
                    ChannelMappings = ConvertEntry(versionsRawModel.DualTecMappings)
                };
            }

            return null;
        }

        /// <summary>
        /// The fallback depends on ConvertEntry returning null for a missing raw entry. If
        /// ObvobexComponentsState is present, it is used; otherwise GdsDeviceChannelComponentsState
        /// fills GdsComponentsState. That same entry is also converted separately for
        /// GdsDeviceChannelComponentsState.
        /// </summary>
        private IPackageVersionEntryModel TryGetCurrentComponentStateVersionOrGetOldDcsVersion(RawVersionsModel versionsRawModel)
        {

            var entry = ConvertEntry(versionsRawModel.ObvobexComponentsState);
            return entry ?? ConvertEntry(versionsRawModel.GdsDeviceChannelComponentsState);
        }

        /// <summary>
        /// Copies only Type and Version from the raw entry; returning null rather than an empty
        /// Entry keeps absent versions distinguishable from present ones.
        /// </summary>
        private PackageVersionsModel.Entry ConvertEntry(RawVersionsModel.EntryModel entryModel)
        {
            return entryModel != null
                ? new PackageVersionsModel.Entry
                {
                    Type = entryModel.Type,
                    Version = entryModel.Version
                }
                : null;
        }
    }
}
