/*
 * Application settings model extended with one flag for whether four security areas are used.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public interface IAlarmApplicationSettingsModel : IApplicationSettingsModel
    {
        bool UseFourSecurityAreas { get; set; }
    }
}
