/*
 * Returns a template string for a given entity type name.
 */
namespace Selsatia.Service.Configuration.Resources
{
    public interface ITemplateProvider
    {
        string Get(string entityType);
    }
}
