/*
 * Updated-project event data; ProjectId is null when Project or its Id is null.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata
{
    public class UpdatedProjectEventArgs
    {
        public SimpleSyndicationItem Project { get; set; }

        public string ProjectId => Project?.Id?.Id;
    }
}
