/*
 * Static filters used by the provider: a node matches a metadata set by full type name, a node
 * package is licensable when its licence is "Device", and a licence counts only when its domain is
 * in the logic names.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Licensing
{
    public partial class LogicNodeLicenseInformationProvider
    {
        private const string DeviceLicenseIndicator = "Device";

        // ReSharper disable once StringLiteralTypo
        private static readonly string[] LogicApplicationNames = { "logic" };

        private static bool IsTypeMatching(INodeMetadataModel[] nodeMetadataModels, INodeModel node)
        {
            if (nodeMetadataModels == null)
            {
                return false;
            }

            // A null metadata array never matches, so GetUsedNodes counts nothing for device-less
            // or node-less items.
            return nodeMetadataModels.Any(nodeData => node.FullTypeName.Equals(nodeData.Type));
        }

        private static bool IsNodeLicensable(INodeMetadataModel nodeMetadataModel)
        {
            return DeviceLicenseIndicator.Equals(nodeMetadataModel?.NodePackage?.License);
        }

        private static bool IsDomainMatching(ILicenseModel license)
        {
            return license != null && LogicApplicationNames.Contains(license.Domain);
        }

        /// <summary>
        /// Licences with equal vendor, domain, feature and MAC get the same key, so they are
        /// grouped into one item; e.g. vendor V, domain logic, feature F and MAC M give
        /// "V.logic.F.M".
        /// </summary>
        private static string GetLicenseIdentification(ILicenseModel license)
        {
            return $"{license.Vendor}.{license.Domain}.{license.Feature}.{license.Mac}";
        }
    }
}
