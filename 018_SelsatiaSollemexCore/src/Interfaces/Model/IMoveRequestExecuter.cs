/*
 * A single void call taking the moving object's id, a drop-target index string and a target
 * collection id. IIdObject here is aliased to the ConfigurationServiceClient contract type.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    public interface IMoveRequestExecuter
    {
        void Execute(IIdObject movingServiceObjectId, string dropTargetSmartIndex, IIdObject targetCollectionId);
    }
}
