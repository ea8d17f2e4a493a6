/*
 * Contract that builds a group header text for change-log items from two dates.
 */
using System;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IChangeLogItemsGroupHeaderCreator
    {
        string Create(DateTime referenceDate, DateTime earlierDate);
    }
}
