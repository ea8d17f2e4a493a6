/*
 * Builds a settings model from an id object and a settings id; the out type parameter allows
 * covariant assignment.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using ConfigurationServiceClient.Contracts;

    public interface IApplicationSettingsModelFactory<out TApplicationSettings>
        where TApplicationSettings : IApplicationSettingsModel
    {
        TApplicationSettings Create(IIdObject idObject, string settingsId);
    }
}
