/*
 * Declares the alarm system's settings as three boolean switches, added to the inherited system
 * settings and deferred property eventing contracts.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IAlarmSystemSettingsModel : ISystemSettingsModel, IDeferredPropertyEventing
    {
        bool VdsConformity { get; set; }

        bool SecurityGuard { get; set; }

        bool UseKnx { get; set; }
    }
}
