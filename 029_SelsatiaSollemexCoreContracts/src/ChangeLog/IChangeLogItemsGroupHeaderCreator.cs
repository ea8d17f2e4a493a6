using System;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    /// Creates timespan headers for change log items
    /// </summary>
    public interface IChangeLogItemsGroupHeaderCreator
    {
        /// <summary>
        /// Builds a header text for a group from two dates: the reference date and an earlier date.
        /// </summary>
        string Create(DateTime referenceDate, DateTime earlierDate);
    }
}
