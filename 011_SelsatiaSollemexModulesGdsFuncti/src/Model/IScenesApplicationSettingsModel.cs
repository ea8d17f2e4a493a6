namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The scenes application settings ("ScenesSettings") of a project.
    /// </summary>
    public interface IScenesApplicationSettingsModel : IApplicationSettingsModel
    {
    }
}
