/*
 * Collects the error types of one package. The indexer returns the first type whose Type equals
 * the requested enum value, or null when none matches or no list is set, and enumeration walks
 * that same list.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  public partial class PackageErrorTypesModel : IPackageErrorTypesModel
  {
    public string PackageId
    {
      get; internal set;
    }

    internal IEnumerable<IPackageErrorTypeModel> ErrorTypes
    {
      get; set;
    }

    public IPackageErrorTypeModel this[SelsatiaDeviceErrorType id]
    {
      get { return this.ErrorTypes?.FirstOrDefault(type => type.Type.Equals(id)); }
    }

    public IEnumerator<IPackageErrorTypeModel> GetEnumerator()
    {
      return this.ErrorTypes?.GetEnumerator();
    }
  }
}
