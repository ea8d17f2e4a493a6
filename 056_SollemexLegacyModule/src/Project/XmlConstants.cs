/*
 * Holds string constants naming the data model version and color keys.
 */
namespace Sollemex.LegacyModule.Project
{
    public class XmlConstants
    {
        public const string DataModelVersion = "DataModelVersion";
        public const string Color = "Color";
    }
}
