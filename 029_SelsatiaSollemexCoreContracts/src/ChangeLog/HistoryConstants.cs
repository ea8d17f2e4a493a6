namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    /// The history constants. <see cref="HistoryConstants"/> Constants.
    /// </summary>
    public class HistoryConstants
    {
        /// <summary>
        /// The change log invisible commissioning property.
        /// </summary>
        public const string ChangeLogInvisibleCommissioning = "ChangeLogInvisibleCommissioning";
    }
}
