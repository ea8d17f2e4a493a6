/*
 * Ordered integrity scopes numbered from GdsRuntimeCritical = 0 up to All = 4.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    public enum IntegrityLevel
    {
        GdsRuntimeCritical = 0,
        ObvobexOnly,
        Collection,
        Project,
        All
    }
}
