/*
 * A plain data holder for the outcome of creating a sub-component: an enum result, messages,
 * candidate parent package components and the created model.
 */
namespace Selsatia.Sollemex.Core.Components;

using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;

public class CreateSubComponentResult : ICreateSubComponentResult
{
    public CreateSubComponentResultEnum AddResult { get; set; }

    public IEnumerable<string> Messages { get; set; }

    public IEnumerable<IPackageComponentModel> PossibleParents { get; set; }

    public ISubComponentModel CreatedSubComponent { get; set; }
}
