/*
 * Holds the URL segment and operation names used in request paths. ProjectMetadata plus "/" is the
 * marker ProjectMetaDataHandler splits request URLs on.
 */
namespace Selsatia.Service.HostManager.Handler
{
    public class UrlConstants
    {
        public static readonly string ProjectMetadata = "ProjectMetadata";
        public static readonly string GetPortForProjectOperation = "GetPortForProject";
        public static readonly string Operation = "operations";
        public static readonly string GetAnyOldProjects = "GetAnyOldProjects";
        public static readonly string UsageStatistics = "UsageStatistics";

    }
}
