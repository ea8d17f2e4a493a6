/*
 * Backs one license package tile for a device. The display name and shop link come from the
 * package id, the function and data point counts come from the meta information provider, and the
 * active flag reflects whether a matching license exists. Every value is lazy, so nothing is
 * queried until the view first reads it. The first read of IsActive subscribes to the license
 * collection and checks once. Later collection changes re-run the check and store the result in
 * isActive.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  public class LicensePackageTileViewModel : NotifyBindableBase, ILicensePackageTileViewModel
  {
    /// <summary>
    /// Domain id, package ids and the "selsatia" issuer passed below must match the license entries
    /// for the lookup to succeed.
    /// </summary>
    private const string DomainId = "device_feature_extension";
    private const string X1LicensePackageIdM = "x1_package_m";
    private const string X1LicensePackageIdL = "x1_package_l";
    private const string FunctionsOfLicensePackageId = "functions";
    private const string DataPointsOfLicensePackageId = "datapoints";

    private readonly ILicenseModelService licenseService;
    private readonly IPhysicalDeviceModel device;
    private readonly string licensePackageId;
    /// <summary>
    /// Evaluated once; its value is the isActive result of the first check.
    /// </summary>
    private readonly Lazy<bool> isActiveLazy;
    private readonly Lazy<int> functionAmount;
    private readonly Lazy<int> datapointAmount;
    private readonly Lazy<string> licensePackageName;
    private bool isActive;

    public LicensePackageTileViewModel(
      ILicenseModelService licenseService,
      IPhysicalDeviceModel device,
      string licensePackageId,
      IProcess process, 
      IExtensionPackageMetaInformationProvider metaDataProvider)
    {
      this.licenseService = licenseService;
      this.device = device;
      this.licensePackageId = licensePackageId;

      isActiveLazy = new Lazy<bool>(InitIsActiveProperty);
      // Both counts are looked up by package id under the "functions" and "datapoints" keys, each
      // on its first read only.
      functionAmount = new Lazy<int>(() => metaDataProvider.GetFeatureInfo(licensePackageId, FunctionsOfLicensePackageId));
      datapointAmount = new Lazy<int>(() => metaDataProvider.GetFeatureInfo(licensePackageId, DataPointsOfLicensePackageId));
      licensePackageName = new Lazy<string>(() => GetLicensePackageName(licensePackageId));

      // The link is chosen at each execution: the M and L ids open their localized shop links, and
      // any other id opens the fallback.
      OpenAppShopCommand = new RelayCommand(_ => process.Start(GetLicenseHyperLink(licensePackageId)));
    }

    public string DisplayName => licensePackageName.Value;

    public bool IsActive => isActiveLazy.Value;

    public int FunctionAmount => functionAmount.Value;

    public int DatapointAmount => datapointAmount.Value;

    public ICommand OpenAppShopCommand { get; }

    private string GetLicensePackageName(string packageId)
    {
      switch (packageId)
      {
        case X1LicensePackageIdM:
          return Resources.Resources.LicensePackageTileNameM;
        case X1LicensePackageIdL:
          return Resources.Resources.LicensePackageTileNameL;
        default:
          // Unknown package ids get an empty name rather than an exception.
          return string.Empty;
      }
    }

    private string GetLicenseHyperLink(string packageId)
    {
      switch (packageId)
      {
        case X1LicensePackageIdM:
          return Resources.Resources.LocalizedSelsatiaAppShopHyperlink125;
        case X1LicensePackageIdL:
          return Resources.Resources.LocalizedSelsatiaAppShopHyperlink250;
          default:
          return "https://appshop.example/en/";
      }
    }

    private bool InitIsActiveProperty()
    {
      // Registers the observer and runs the first check synchronously, which fills isActive before
      // it is returned.
      ObserveLicense(UpdateProperty);

      return isActive;
    }

    private void UpdateProperty(bool newValue)
    {
      isActive = newValue;
      RaisePropertyChanged(() => isActiveLazy);
    }

    private void ObserveLicense(Action<bool> updateProperty)
    {
      var licenses = licenseService.Licenses;
      if (licenses == null)
      {
        // Without a license collection there is no observer and no check, so isActive stays false
        // and IsActive reports false.
        return;
      }

      new CollectionObserverFactory()
        .Observe(licenses)
        .OnChangeDo(_ =>
        {
          CheckForExistingLicenseAndUpdateProperty(updateProperty);
        })
        .Register(this);

      // The initial check; the observer reacts only to later collection changes.
      CheckForExistingLicenseAndUpdateProperty(updateProperty);
    }

    private void CheckForExistingLicenseAndUpdateProperty(Action<bool> updateProperty)
    {
      // A license counts only if the device, domain id, package id and issuer all match.
      var isLicenseExisting = licenseService.IsLicenseExisting(device,
        DomainId,
        licensePackageId,
        "selsatia");

      updateProperty(isLicenseExisting);
    }
  }
}
