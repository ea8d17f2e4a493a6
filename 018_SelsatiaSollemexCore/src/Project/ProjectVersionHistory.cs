/*
 * Holds a project's version history as a list of history points. AddHistoryEntry builds each point
 * through ProjectVersionHistoryPoint.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project
{
    public class ProjectVersionHistory : IProjectVersionHistory
    {
        public ProjectVersionHistory(IList<IProjectVersionHistoryPoint> historyPoints)
        {
            // ToList copies the list, so later changes to the caller's list do not appear here. A
            // null list throws ArgumentNullException.
            HistoryEntries = historyPoints.ToList();
        }

        public ProjectVersionHistory()
        {
            HistoryEntries = new List<IProjectVersionHistoryPoint>();
        }

        #region Implementation of IProjectVersionHistory
        public IList<IProjectVersionHistoryPoint> HistoryEntries { get; set; }

        public void AddHistoryEntry(ProjectVersionHistoryPointActionEnum action, string version, string oldVersion, string newVersion, string dataModelVersion, string oldDataModelVersion, string newDataModelversion, DateTime dateTime, string description = null)
        {
            // Entries are only appended, so the list keeps the order in which they were added.
            HistoryEntries.Add(new ProjectVersionHistoryPoint(action, version, oldVersion, newVersion, dataModelVersion, oldDataModelVersion, newDataModelversion, dateTime, description));
        }
        #endregion
    }
}
