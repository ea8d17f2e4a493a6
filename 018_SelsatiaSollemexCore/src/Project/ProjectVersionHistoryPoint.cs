/*
 * Records one step in a project's version history. The action decides which of the passed values
 * are kept.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using System;

namespace Selsatia.Sollemex.Core.Project
{
    public class ProjectVersionHistoryPoint : IProjectVersionHistoryPoint
    {
        public ProjectVersionHistoryPoint(ProjectVersionHistoryPointActionEnum action, string version, string oldVersion, string newVersion, string dataModelVersion, string oldDataModelVersion, string newDataModelVersion, DateTime dateTime, string description = null)
        {
            Action = action;
            // Arguments that do not belong to an action are discarded. For example, a Transformed
            // point given version "2" keeps Version as null. An action value not listed here keeps
            // only Action, leaving DateTime at default(DateTime) and Description null.
            switch (action)
            {
                //Created project from template
                case ProjectVersionHistoryPointActionEnum.CreatedProjectFromTemplate:
                    // A point for a project created from a template keeps only the single version
                    // pair, not the old and new values.
                    Version = version;
                    DataModelVersion = dataModelVersion;
                    DateTime = dateTime;
                    Description = description;
                    break;
                    //Automatically upgraded project
                case ProjectVersionHistoryPointActionEnum.AutomaticUpgrade:
                case ProjectVersionHistoryPointActionEnum.AutomaticDataModelUpgrade:
                case ProjectVersionHistoryPointActionEnum.Upgrade:
                    // All three upgrade actions keep the old and new values for both the component
                    // version and the data-model version.
                    OldVersion = oldVersion;
                    NewVersion = newVersion;
                    OldDataModelVersion = oldDataModelVersion;
                    NewDataModelVersion = newDataModelVersion;
                    DateTime = dateTime;
                    Description = description;
                    break;
                case ProjectVersionHistoryPointActionEnum.Transformed:
                    // Transformed keeps only the data-model pair, so OldVersion and NewVersion
                    // stay null.
                    OldDataModelVersion = oldDataModelVersion;
                    NewDataModelVersion = newDataModelVersion;
                    DateTime = dateTime;
                    Description = description;
                    break;
            }
        }

        #region Implementation of IProjectVersionHistoryPoint
        public ProjectVersionHistoryPointActionEnum Action { get; set; }
        public string Version { get; set; }
        public string OldVersion { get; set; }
        public string NewVersion { get; set; }
        public string DataModelVersion { get; set; }
        public string OldDataModelVersion { get; set; }
        public string NewDataModelVersion { get; set; }
        public DateTime DateTime { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
