namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// The region names.
    /// </summary>
    internal class RegionNames
    {
        #region Static Properties

        /// <summary>
        ///     Gets the logic node management.
        /// </summary>
        public static string LogicNodeManagement
        {
            // Returns the name of the region used to show logic node management.
            get
            {
                return "LogicNodeManagement";
            }
        }

        #endregion
    }
}
