/*
 * One entry of IProjectVersionHistory.HistoryEntries. Its members mirror the AddHistoryEntry
 * arguments one for one, with versions stored as strings.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;

    /// <summary>
    /// A history item of the project version history
    /// </summary>
    public interface IProjectVersionHistoryPoint
    {
        ProjectVersionHistoryPointActionEnum Action { get; set; }
        /// <summary>
        /// These version values are plain text, unlike the System.Version values of
        /// IProjectVersion.
        /// </summary>
        string Version { get; set; }
        string OldVersion { get; set; }
        string NewVersion { get; set; }
        string DataModelVersion { get; set; }
        string OldDataModelVersion { get; set; }
        string NewDataModelVersion { get; set; }
        DateTime DateTime { get; set; }
        string Description { get; set; }
    }
}
