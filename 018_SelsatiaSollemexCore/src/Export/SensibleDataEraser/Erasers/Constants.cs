/*
 * Shared names and patterns for the erasers. GuidFileExpression matches a dollar sign followed by
 * an 8-4-4-4-12 hex GUID, as used for folder and file names in archive paths, and
 * SelsatiaNamespace qualifies element lookups.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    public class Constants
    {
        public const string EntityName = "EntityName";
        // Guid (8-4-4-4-12)
        public const string GuidFileExpression = @"\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";
        public const string Type = "Type";

        public const string LogicalName = "LogicalName";
        public const string Author = "Author";
        public const string Creator = "Creator";

        public static readonly XNamespace SelsatiaNamespace = XNamespace.Get("http://service.schema.selsatia.de/configuration");
    }
}
