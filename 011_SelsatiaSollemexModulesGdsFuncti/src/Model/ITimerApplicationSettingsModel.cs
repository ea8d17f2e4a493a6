namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The timer application settings ("TimerSettings") of a project.
    /// </summary>
    public interface ITimerApplicationSettingsModel : IApplicationSettingsModel
    {
    }
}
