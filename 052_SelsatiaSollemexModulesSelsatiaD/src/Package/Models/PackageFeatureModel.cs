/*
 * Feature flag with a value: Available is true only for an explicit true, so null and false both
 * read as unavailable.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    public class PackageFeatureModel : IPackageFeatureModel
    {
        public PackageFeatureModel(bool? available, string value)
        {
            Available = available == true;
            Value = value;
        }


        public string Value { get; }
        public bool Available { get; }
    }
}
