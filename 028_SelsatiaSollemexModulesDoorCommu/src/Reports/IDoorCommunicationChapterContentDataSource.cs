/*
 * Describes a door communication report chapter's content as two lists of report values, one for
 * each side.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    public interface IDoorCommunicationChapterContentDataSource : IDoorCommunicationContentDataSource
    {
        IList<IReportValueDataSource> Left { get; }
        IList<IReportValueDataSource> Right { get; }
    }
}
