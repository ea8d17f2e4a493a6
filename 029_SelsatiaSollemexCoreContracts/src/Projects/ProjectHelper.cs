namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>Provides auxiliary functions for project management.</summary>
    public class ProjectHelper
    {
        /// <summary>Generates a logical name from a GiDo ID.</summary>
        /// <param name="entityId">The GiDo ID of the project.</param>
        /// <returns>The generated logical name of the project.</returns>
        public static string GenerateLogicalName(string entityId)
        {
            // The ID is prefixed as given, so "123" becomes "ID123"; a null or empty ID yields
            // just "ID".
            return "ID" + entityId;
        }
    }
}
