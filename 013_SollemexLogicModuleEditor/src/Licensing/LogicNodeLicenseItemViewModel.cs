/*
 * Builds the display data for one license row that covers a set of logic nodes on a device. The
 * constructor stores the nodes and asks the information provider for a result. Only when a result
 * comes back are the common properties applied and the tooltip, name, further info and author
 * filled in. Each of these reads the nodes and license models through fallbacks: the current UI
 * language first, then English, then license data. Missing metadata therefore gives a less
 * specific value rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Resources;
using Sollemex.LogicModule.Editor.Contracts.Public;

namespace Sollemex.LogicModule.Editor.Licensing
{
    public class LogicNodeLicenseItemViewModel : LicenseItemViewModelBase, ILogicNodeLicenseItemViewModel
    {
        /// <summary>
        /// Two-letter language code tried when the current UI language has no entry in a
        /// PackageName or LocalizedName dictionary.
        /// </summary>
        private const string LanguageFallback = "en";
        private readonly ILogicNodeLicenseInformationProvider informationProvider;

        public LogicNodeLicenseItemViewModel(
            IPhysicalDeviceModel deviceModel,
            INodeMetadataModel[] nodeMetadataModels,
            ILicenseModel[] licenseModels,
            ILogicNodeLicenseInformationProvider informationProvider,
            ILicenseItemHelper licenseItemHelper,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            Lazy<ILicenseService> licenseService)
            : base(licenseService, projectDevicePackageCollection, licenseItemHelper, deviceModel, licenseModels)
        {
            // Nodes must be set before InitProperties runs, because every getter it calls reads
            // them.
            Nodes = nodeMetadataModels;

            this.informationProvider = informationProvider;
            InitProperties();
        }

        public INodeMetadataModel[] Nodes { get; }

        /// <summary>
        /// Only the first node's package author is checked against the fixed list. With no nodes
        /// the looked-up value is null and the result is false.
        /// </summary>
        private bool IsAuthorSelsatia => SelsatiaAuthorNames.Contains(Nodes?.FirstOrDefault()
            ?.NodePackage.Author);

        private void InitProperties()
        {
            var iresult = informationProvider.GetLicenseInformation(DeviceModel, Nodes, LicenseModels);
            // When the provider returns null, none of the derived properties are set and they keep
            // their defaults.
            if (iresult != null) {
                InitializeCommonProperties(iresult);

                ValidityToolTip = GetValidityToolTipFromResult(Validity);
                Name = GetName();
                FurtherInfo = GetFurtherInfo();
                Author = GetAuthor();
            }
        }

        /// <summary>
        /// Lists the distinct expiry dates only when licenses disagree. ValidTo dates are sorted
        /// ascending, turned into short date strings and de-duplicated, and two or more remaining
        /// strings are joined with ", ". Licenses ending on the same day collapse to one string, so
        /// the passed validity text is returned.
        /// </summary>
        private string GetValidityToolTipFromResult(string validity)
        {
            if (LicenseModels?.Any() == true) {
                var result1 = LicenseModels.Where(license => license != null && license.ValidTo.HasValue)
                        .OrderBy(license => license.ValidTo)
                        .Select(license => license.ValidTo?.ToShortDateString())
                        .Distinct()
                        .ToArray()
                    ;
                if (result1.Length > 1) {
                    return result1.Aggregate((result, add) => result + ", " + add);
                }
            }

            return validity;
        }

        private string GetName()
        {
            // Tries the package name in the UI language, then in English, then the license-derived
            // name, and last the first node's raw package name. Each step takes the first
            // non-blank value across all nodes.
            var value = GetFirstNonEmptyString(Nodes
                ?.Select(node =>
                    node.NodePackage?.PackageName?.ContainsKey(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ==
                    true
                        ? node.NodePackage?.PackageName?[CultureInfo.CurrentUICulture.TwoLetterISOLanguageName]
                        : null));

            if (value == null)
            {
                value = GetFirstNonEmptyString(Nodes
                    ?.Select(node =>
                        node.NodePackage?.PackageName?.ContainsKey(LanguageFallback) == true
                            ? node.NodePackage?.PackageName[LanguageFallback]
                            : null));

                if (value == null)
                {
                    value = GetNodeNameFromLicense();

                    if (value == null)
                    {
                        return Nodes?.FirstOrDefault()?.NodePackage.Name;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Uses the same language order as GetName, but over license LocalizedName. If neither
        /// language gives a name, it takes the first license whose Vendor.Domain.Feature is not
        /// just "..", the value produced when all three are null or empty. For example, A, B and C
        /// give "A.B.C".
        /// </summary>
        private string GetNodeNameFromLicense()
        {
            string result = GetFirstNonEmptyString(LicenseModels.Select(lic =>
            {
                return (lic.LocalizedName?.ContainsKey(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) == true
                    ? lic.LocalizedName?[CultureInfo.CurrentUICulture.TwoLetterISOLanguageName]
                    : null);
            }));

            if (result == null)
            {
                result = GetFirstNonEmptyString(LicenseModels.Select(lic =>
                {
                    return (lic.LocalizedName?.ContainsKey(LanguageFallback) == true
                        ? lic.LocalizedName?[LanguageFallback]
                        : null);
                })) ?? GetFirstNonEmptyString(LicenseModels.Select(lic =>
                {
                    return (lic.Vendor + "." + lic.Domain + "." + lic.Feature) != ".."
                        ? lic.Vendor + "." + lic.Domain + "." + lic.Feature
                        : null;
                }));
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null sequence or when every value is null or whitespace; otherwise
        /// the first remaining value in sequence order.
        /// </summary>
        private string GetFirstNonEmptyString(IEnumerable<string> values)
        {
            if (values == null) {
                return null;
            }


            return values.Where(value => !string.IsNullOrWhiteSpace(value)).Distinct().FirstOrDefault();
        }

        private string GetFurtherInfo()
        {
            // Joins the distinct localized node names with ", ". With no nodes, or a null Nodes
            // array, the result is an empty string.
            var informationList = Nodes
                ?.Select(node =>
                    node.LocalizedName
                )
                .Distinct()
                .ToArray()
                ;

            if (informationList != null && informationList.Any())
            {
                return informationList.Aggregate((result, add) => result + ", " + add);
            }

            return string.Empty;
        }

        /// <summary>
        /// Known authors are replaced by the resource text. Otherwise it uses the first node's
        /// author, then the first license's vendor, then the literal "unknown".
        /// </summary>
        private string GetAuthor()
        {
            return IsAuthorSelsatia
                ? Resources.LicenseAuthorNameSelsatia
                : Nodes?.FirstOrDefault()?.NodePackage.Author ??
                  LicenseModels?.FirstOrDefault()?.Vendor ?? "unknown";
        }

        private static readonly string[] SelsatiaAuthorNames =
        {
            "The author of the logicnode (author)",
            "Pelraren Engineering GmbH (author)",
            "Selsatia Talrator GmbH & Co. KG",
        };
    }
}
