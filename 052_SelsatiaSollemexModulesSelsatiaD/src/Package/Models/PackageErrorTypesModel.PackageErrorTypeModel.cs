/*
 * Holds one error type's errors and finds them by id. The indexer returns the first error whose Id
 * equals the given id by ordinal string comparison, or null when nothing matches or no error list
 * is set. Each nested error record carries an id, a value and an action.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  public partial class PackageErrorTypesModel
  {
    public class PackageErrorTypeModel : IPackageErrorTypeModel
    {
      public SelsatiaDeviceErrorType Type
      {
        get; internal set;
      }

      internal IEnumerable<IPackageErrorModel> Errors
      {
        get; set;
      }

      public IPackageErrorModel this[string id]
      {
        get { return this.Errors?.FirstOrDefault(error => error.Id.Equals(id)); }
      }

      public IEnumerator<IPackageErrorModel> GetEnumerator()
      {
        return this.Errors?.GetEnumerator();
      }

      public class PackageErrorModel : IPackageErrorModel
      {
        public string Id
        {
          get; internal set;
        }

        public string Value
        {
          get; internal set;
        }

        public string Action
        {
          get; internal set;
        }
      }
    }
  }
}
