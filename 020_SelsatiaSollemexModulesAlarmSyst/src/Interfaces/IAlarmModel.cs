namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The project's alarm entity (category Alarm).
    /// </summary>
    public interface IAlarmModel : IEntityModel
    {
    }
}
