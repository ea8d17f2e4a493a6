namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Service for the version history of a project
    /// </summary>
    public interface IProjectVersionHistory
    {
        /// <summary>
        /// Entries of version history
        /// </summary>
        IList<IProjectVersionHistoryPoint> HistoryEntries { get; set;  }

        /// <summary>
        /// Adds an entry to the version history
        /// </summary>
        /// <param name="action">the action that led to the history point</param>
        /// <param name="version">the new version number</param>
        /// <param name="oldVersion">the version before the upgrade</param>
        /// <param name="newVersion">the new version</param>
        /// <param name="dataModelVersion">the new data model version</param>
        /// <param name="oldDataModelVersion">the data model version before the upgrade</param>
        /// <param name="newDataModelversion">the new data model version</param>
        /// <param name="dateTime">The Date of the change</param>
        /// <param name="description">The description of the change</param>
        void AddHistoryEntry(
            ProjectVersionHistoryPointActionEnum action,
            string version,
            string oldVersion,
            string newVersion,
            string dataModelVersion,
            string oldDataModelVersion,
            string newDataModelversion,
            DateTime dateTime,
            string description = null);
    }
}
