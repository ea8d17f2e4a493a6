/*
 * Contract for rewriting id URIs: retargeting the project, assigning a new entity id, or replacing
 * an arbitrary substring with another.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal interface IIdPatcher
    {
        IIdObject PatchProjectId(IIdObject idObject);
        IIdObject GenerateNewId(IIdObject idObject);
        IIdObject PatchEntityId(IIdObject idObject, string newId);
        IIdObject ReplaceId(IIdObject newId, string oldParent, string newParentId);
    }
}
