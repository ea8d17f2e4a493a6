/*
 * Returns the template text stored under an entity type name in an embedded resource table.
 */
using System.Globalization;
using System.Resources;

namespace Selsatia.Service.Configuration.Resources
{
  public class XmlTemplateProvider : ITemplateProvider
  {
    public string Get(string entityType)
    {
      var rm = new ResourceManager("Selsatia.Service.Configuration.EntityTemplates", typeof(EntityTemplates).Assembly);
      // Loads only invariant-culture resources, with no fallback to parent cultures.
      var resourceSet = rm.GetResourceSet(CultureInfo.InvariantCulture, true, false);

      // Matching ignores case; an unknown type yields null.
      return resourceSet.GetString(entityType, true);
    }
  }
}
