namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System;

    /// <summary>
    /// The change log items group header creator interface.
    /// </summary>
    public interface IChangeLogItemsGroupHeaderCreator
    {
        /// <summary>
        /// Creates the group header based on two change log entries.
        /// </summary>
        /// <param name="referenceDate">
        /// The reference Date.
        /// </param>
        /// <param name="earlierDate">
        /// The earlier Date.
        /// </param>
        /// <returns>
        /// Returns the group header. <see cref="string"/>.
        /// </returns>
        string Create(DateTime referenceDate, DateTime earlierDate);
    }
}
