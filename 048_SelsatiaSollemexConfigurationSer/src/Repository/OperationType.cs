/*
 * Lists operation kinds: none, entity create, update and delete, association create and delete,
 * and fixed association create.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    public enum OperationType
    {
        None,
        CreateEntity,
        UpdateEntity,
        DeleteEntity,
        CreateAssociation,
        DeleteAssociation,
        CreateFixedAssociation
    }
}
