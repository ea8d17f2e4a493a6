/*
 * A package sub-device with a logical name template, a name and a system type, plus its channels,
 * alarm components, components and functions, and its applications and versions. Lookups find
 * channels, alarm components, functions and components by URN.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System;
  using System.Collections.Generic;

  public interface IPackageSubDeviceModel : IPackageParameterHostModel, IPackageParameterHostBaseModel
  {
    String LogicalNameTemplate { get; }

    string Name { get; }

    SystemTypeEnum SystemType { get; }

    IEnumerable<IPackageChannelModel> Channels { get; }

	  IEnumerable<IPackageAlarmComponentModel> AlarmComponents { get; }

    IEnumerable<IPackageComponentModel> Components { get; }

    IEnumerable<IPackageFunctionModel> Functions { get; }

    IPackageApplicationsModel Applications { get; }

    IPackageVersionsModel Versions { get; }

    IPackageChannelModel GetChannel(string urn);

    IPackageAlarmComponentModel GetAlarmComponent(string urn);

    /// <summary>
    /// This is the only lookup keyed by type code instead of URN.
    /// </summary>
    IPackageAlarmComponentModel GetAlarmComponentByTypeCode(string typecode);

    IPackageFunctionModel GetFunction(string urn);

    IPackageComponentModel GetComponent(string urn);
  }
}
