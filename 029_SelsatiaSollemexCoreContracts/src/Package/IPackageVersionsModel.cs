/*
 * Collects one version entry per package part, nineteen in all. Among them are the logic engine
 * and its API, GDS and its API, the configuration service, firmware update, various definitions,
 * applications, mappings and error data. Every property is an IPackageVersionEntryModel, so each
 * one carries both a Version and a type tag. A consumer checking compatibility can read any part's
 * version without knowing the others.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageVersionsModel
  {

    IPackageVersionEntryModel LogicEngine { get; }

    IPackageVersionEntryModel LogicNodeApi { get; }

    IPackageVersionEntryModel Gds { get; }

    IPackageVersionEntryModel GdsApi { get; }

    IPackageVersionEntryModel ConfigurationService { get; }

    IPackageVersionEntryModel FirmwareUpdateXmlRpc { get; }

    IPackageVersionEntryModel DevicePluginDescription { get; }

    IPackageVersionEntryModel Applications { get; }

    IPackageVersionEntryModel ObvobexDeviceDefinition { get; }

    IPackageVersionEntryModel Definitions { get; }

    IPackageVersionEntryModel DeviceDefinition { get; }
    
    IPackageVersionEntryModel AlarmComponents { get; }

    IPackageVersionEntryModel Functions { get; }

    IPackageVersionEntryModel Components { get; }

    IPackageVersionEntryModel Errors { get; }
    
    IPackageVersionEntryModel CrossDeviceFeatures { get; }
    
    IPackageVersionEntryModel ChannelMappings { get; }
    
    IPackageVersionEntryModel GdsComponentsState { get; }

    IPackageVersionEntryModel DualTecMappings { get; }
  }
}
