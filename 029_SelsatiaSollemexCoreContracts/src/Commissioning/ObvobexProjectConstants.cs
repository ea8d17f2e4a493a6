/*
 * Internal names for the project archive: the project name, its file name, and the commissioning
 * and guid names.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    internal static class ObvobexProjectConstants
    {
        internal const string ObvobexProject = "ObvobexProject";
        internal const string ObvobexProjectFileName = "gpaproject.gds";
        internal const string Commissioning = "Commissioning";
        internal const string Guid = "Guid";
    }
}
