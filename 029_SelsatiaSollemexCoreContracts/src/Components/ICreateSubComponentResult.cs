/*
 * Unlike ICreateComponentResult, every property is settable, and the outcome is a three-valued
 * enum rather than a bool, with candidate parent packages.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface ICreateSubComponentResult
    {
        CreateSubComponentResultEnum AddResult { get; set; }
        IEnumerable<string> Messages { get; set; }
        IEnumerable<IPackageComponentModel> PossibleParents { get; set; }
        ISubComponentModel CreatedSubComponent { set; get; }
    }
}
