using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    /// <summary>
    /// Attribute names of the REST data model xml, as the configuration service writes them.
    /// </summary>
    public static class DataModelConstants
    {
        public static readonly XName QualifiedNameAttributeName = "QualifiedName";

        public static readonly XName UriPartAttributeName = "UriPart";

        public static readonly XName EntityTypeAttributeName = "EntityType";
    }
}
