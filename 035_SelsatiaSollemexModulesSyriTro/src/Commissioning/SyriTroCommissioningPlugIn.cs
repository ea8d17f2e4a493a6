/*
 * Writes SyriTro commissioning data for a physical device into a configuration repository.
 * CanGenerateData gates the plug-in on the open project's SyriTro flag alone. GenerateData first
 * creates connectors for devices whose package offers the master feature. If that reports errors,
 * it returns a result carrying them; otherwise it sets the device connection parameters, saves the
 * repository and returns a result with no entries.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

using Package = Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
  public class SyriTroCommissioningPlugIn : ICommissioningPlugIn
  {
    private readonly ICurrentProjectProvider currentProjectProvider;
    private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
    private readonly IFeatureService featureService;
    private readonly ICommissioningConnectorCreator commissioningConnectionCreator;
    private readonly ISyriTroDeviceConnectionParameterService syriTroDeviceConnectionParameterService;

    public SyriTroCommissioningPlugIn(ICurrentProjectProvider currentProjectProvider,
                                      IAvailableDevicePackageCollection availableDevicePackageCollection,
                                      IFeatureService featureService,
                                      ICommissioningConnectorCreator commissioningConnectionCreator,
                                      ISyriTroDeviceConnectionParameterService syriTroDeviceConnectionParameterService)
    {
      this.currentProjectProvider = currentProjectProvider;
      this.availableDevicePackageCollection = availableDevicePackageCollection;
      this.featureService = featureService;
      this.commissioningConnectionCreator = commissioningConnectionCreator;
      this.syriTroDeviceConnectionParameterService = syriTroDeviceConnectionParameterService;
    }

    public bool CanGenerateData(IPhysicalDeviceModel device)
    {
      // Generation depends only on the currently opened project having the SyriTro flag set; the
      // device itself is not inspected, and no open project means false.
      return currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false;
    }

    public GenerationResult GenerateData(IPhysicalDeviceModel device, ConfigurationServiceClient.Contracts.IRepository repository)
    {
      if (IsSyriTroOnlyDevice(device))
      {
        // Connectors are created only for devices whose package offers the SyriTro master
        // feature; any reported errors abort before parameters are set or changes saved.
        var errors = commissioningConnectionCreator.CreateConnectors(repository).ToArray();
        if(errors != null && errors.Any())
        {
          // Each error string becomes its own Exception inside a single AggregateException.
          return new GenerationResult(new AggregateException(errors.Select(error => new Exception(error))));
        }
      }
      // Devices without the master feature skip connector creation and arrive here directly, so
      // they still get their connection parameters.
      syriTroDeviceConnectionParameterService.SetParameter(device, repository);
      // Changes are saved once, only after the parameters have been set.
      repository.SaveChanges();
      // An empty tuple array means the result carries no per-item entries.
      return new GenerationResult(Array.Empty<Tuple<string, bool>>());
    }

    #region Helper methods ... 

    private bool IsSyriTroOnlyDevice(IPhysicalDeviceModel device)
    {
      // If the lookup by package id yields null, the device is treated as not offering the master
      // feature.
      var package = availableDevicePackageCollection[device.PackageId];
      // Result blocks synchronously until the asynchronous feature check completes.
      return package != null && featureService.IsFeatureAvailable(package, Package.FeatureEnum.FeatureMaster).Result;
    }

    #endregion
  }
}
