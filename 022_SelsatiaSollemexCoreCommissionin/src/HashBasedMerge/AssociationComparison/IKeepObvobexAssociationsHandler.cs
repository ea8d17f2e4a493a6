using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IKeepObvobexAssociationsHandler
    {
        /// <summary>
        /// Keeps the obvobex side of the given associations.
        /// </summary>
        void Execute(IEnumerable<IAssociationIdentity> associationConflicts);
    }
}
