namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    /// <summary>
    /// Group levels of the report rows, as IReportValueDataSourceFactory.Create takes them.
    /// </summary>
    public static class TreeValueDataSourceLevel
    {
        /// <summary>
        /// The first (top) level, as the scene rows use 0 for their settings' names.
        /// </summary>
        public const int First = 0;
    }
}
