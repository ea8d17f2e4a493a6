namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ProjectIntegrity
{
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;

    /// <summary>
    /// Checks and repairs the scene configurations of scene sets.
    /// </summary>
    public interface ISceneConfigurationRule : IProjectIntegrityRepairer
    {
    }
}
