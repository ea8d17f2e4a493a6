/*
 * Serialized service object that also carries its association's id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DragDrop
{
  public interface ISerializedAssociationObject : ISerializedServiceObject
  {
    IIdObject AssociationId { get; }
  }
}
