/*
 * Declares an asynchronous decision about whether an association link from the merge should be
 * added.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IAssocQualifier
    {
        Task<bool> ShouldAddAssoc(IKeyedAssociationLink mergeOperation);
    }
}
