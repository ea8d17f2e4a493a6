/*
 * Entity model for a file stored for a visualization, described by its name, URI text and version
 * string, all plain strings. Its entity type is always VisuFileContainer, and it can only be built
 * from an id object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;


namespace Sollemex.VisuModule.Editor.Models
{
    public class VisuFileContainer : EntityModelBase, IEntityParserEnabled
    {
        public VisuFileContainer(IIdObject id)
            : base(id)
        {
        }

        public string FileName { get; set; }

        public string FileUri { get; set; }

        public string FileVersion { get; set; }

        public EntityType EntityType { get { return EntityType.VisuFileContainer; } }
    }
}
