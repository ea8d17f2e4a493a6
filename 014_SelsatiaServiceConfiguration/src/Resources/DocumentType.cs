/*
 * Lists the four kinds of document, numbered from zero in declaration order.
 */
namespace Selsatia.Service.Configuration.Resources
{
    public enum DocumentType
    {
        Project,
        Datapoint,
        GroupAddress,
        ProjectPart
    }
}
