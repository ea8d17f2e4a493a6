/*
 * Event data carrying a newly created project as a syndication item.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata
{
    public class NewProjectEventArgs
    {
        public SimpleSyndicationItem Project { get; set; }
    }
}
