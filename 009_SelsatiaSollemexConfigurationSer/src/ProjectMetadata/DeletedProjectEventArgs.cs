/*
 * Event data carrying only the identifier of a deleted project.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata
{
    public class DeletedProjectEventArgs
    {
        public string ProjectId { get; set; }
    }
}
