/*
 * Builds the display data for one license row that ties a device to a feature. The constructor
 * stores its providers, then InitProperties fills the shared properties from the general
 * information provider and derives the name, hint text and author from the license models. With no
 * license models, the row falls back to the given feature name and the missing-licenses info text.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using System;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    /// <summary>
    /// Special license view model to manage general licensing for a device in conjunction with a feature.
    /// </summary>
    public class DeviceFeatureLicenseItemViewModel : LicenseItemViewModelBase, IDeviceFeatureLicenseItemViewModel
    {
        private const string LanguageFallback = "en";

        private readonly string featureName;
        private readonly IGeneralLicenseInformationProvider informationProvider;
        private readonly IExtensionPackageMetaInformationProvider packageMetaInformationProvider;
        
        /// <summary>
        /// Compared with default ordinal string equality, so only this exact lowercase vendor value
        /// counts as the built-in author.
        /// </summary>
        private static readonly string[] SelsatiaAuthorNames = { "selsatia" };

        public DeviceFeatureLicenseItemViewModel(
            IPhysicalDeviceModel deviceModel,
            ILicenseModel[] licenseModels, 
            string featureName,
            Lazy<ILicenseService> licenseService,
            IGeneralLicenseInformationProvider informationProvider,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            ILicenseItemHelper licenseItemHelper,
            IExtensionPackageMetaInformationProvider packageMetaInformationProvider)
            : base(licenseService, projectDevicePackageCollection, licenseItemHelper, deviceModel, licenseModels)
        {
            this.featureName = featureName;
            this.informationProvider = informationProvider;
            this.packageMetaInformationProvider = packageMetaInformationProvider;
            
            // Runs last because InitProperties reads the provider fields assigned just above.
            InitProperties();
        }

        private void InitProperties()
        {
            var informationResult = informationProvider.GetLicenseInformation(DeviceModel, LicenseModels);

            InitializeCommonProperties(informationResult);

            // Copies Validity as left by InitializeCommonProperties, so this line must stay after
            // that call.
            ValidityToolTip = Validity;
            Name = GetName();
            FurtherInfo = GetFurtherInfo();
            Author = GetAuthor();
        }

        private string GetName()
        {
            if (!LicenseModels.Any()) 
                return featureName;
                
            // Lookup order is the current UI language, then English, then the first model's
            // Feature; for a de-DE UI the key tried first is "de".
            var userLanguageName = GetNameFromLocalization(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) 
                ?? GetNameFromLocalization(LanguageFallback);
                
            return userLanguageName ?? LicenseModels.FirstOrDefault()?.Feature;
        }

        private string GetFurtherInfo()
        {
            return LicenseModels.Any() 
                ? GenerateLicenseHint() 
                : Resources.Resources.LicensesForFunctionsOrDataPointsMissingInfo;
        }
        
        private string GenerateLicenseHint()
        {
            const string functionId = "functions";
            const string datapointId = "datapoints";

            const string functionCountIdentifier = "{licensedFunctionsCount}";
            const string dataPointCountIdentifier = "{licensedDataPointsCount}";
        
            // Both counts come from the first model's Feature; this method is only reached when at
            // least one model exists.
            int functionCount = packageMetaInformationProvider.GetFeatureInfo(LicenseModels.FirstOrDefault()?.Feature, functionId);
            int datapointCount = packageMetaInformationProvider.GetFeatureInfo(LicenseModels.FirstOrDefault()?.Feature, datapointId);
            
            // Each placeholder token in the resource text is replaced with its count, for example
            // 12 functions and 40 data points; a token absent from the text leaves it unchanged.
            return Resources.Resources.LicensingDeviceFeatureFunctionsAndDataPointLicenseInfo
                .Replace(functionCountIdentifier, functionCount.ToString())
                .Replace(dataPointCountIdentifier, datapointCount.ToString());
        }
        
        private bool IsAuthorSelsatia()
        {
            // A null vendor or a null model list yields false here, since the array holds no null
            // entry.
            return SelsatiaAuthorNames.Contains(LicenseModels?.FirstOrDefault()?.Vendor);
        }

        private string GetAuthor()
        {
            // A missing vendor falls back to the Selsatia author name as well.
            return IsAuthorSelsatia() 
                ? Selsatia.Sollemex.Resources.Resources.LicenseAuthorNameSelsatia 
                : LicenseModels.FirstOrDefault()?.Vendor ?? Selsatia.Sollemex.Resources.Resources.LicenseAuthorNameSelsatia;
        }
        
        private string GetNameFromLocalization(string languageKey)
        {
            // Scans the models in array order and returns the first localized name stored under
            // the key, skipping models with no dictionary or no such entry; returns null if none
            // match.
            return LicenseModels.Select(lic => lic.LocalizedName?.ContainsKey(languageKey) ?? false 
                    ? lic.LocalizedName?[languageKey] : null)
                .FirstOrDefault(name => name != null);
        }
    }
}
