/*
 * Derives the vendor, domain and feature of a node license by splitting the node package's
 * Assembly string on dots and passing parts 0, 1 and 2 to the base constructor. The base call runs
 * first, so the length check afterwards only logs an error when there are fewer than three parts;
 * it does not stop construction.
 */
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.LogicModule.Editor.Contracts.Public;
using log4net;

namespace Sollemex.LogicModule.Editor.Licensing
{
    public class NodeLicenseInformation : LicenseInformationBase
    {
        public NodeLicenseInformation(INodePackageModel nodePackageModel) : base(
            ReadVendor(nodePackageModel), ReadDomain(nodePackageModel), ReadFeature(nodePackageModel))
        {
            if (ReadLicenseParts(nodePackageModel).Length < 3)
            {
                Log.Error($"{nodePackageModel.License} is not a valid license syntax.");
            }
        }

        private static string[] ReadLicenseParts(INodePackageModel nodePackageModel)
        {
            // A null Assembly gives an empty array, so every part reads as null and the
            // constructor logs an error.
            return nodePackageModel.Assembly?.Split('.') ?? new string[0];
        }

        private static string ReadLicensePart(INodePackageModel nodePackageModel, int index)
        {
            var parts = ReadLicenseParts(nodePackageModel);
            if (parts.Length > index + 1)
            {
                return parts[index];
            }

            return null;
        }

        private static string ReadVendor(INodePackageModel nodePackageModel)
        {
            return ReadLicensePart(nodePackageModel, 0);
        }

        private static string ReadDomain(INodePackageModel nodePackageModel)
        {
            return ReadLicensePart(nodePackageModel, 1);
        }

        private static string ReadFeature(INodePackageModel nodePackageModel)
        {
            return ReadLicensePart(nodePackageModel, 2);
        }
        
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodeLicenseInformation));
    }
}
