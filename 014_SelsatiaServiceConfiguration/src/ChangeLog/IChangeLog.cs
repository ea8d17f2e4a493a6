using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Data.Undo;

namespace Selsatia.Service.Configuration.ChangeLog
{
    /// <summary>
    ///     A implementing instance allows to create change log entries.
    /// </summary>
    public interface IChangeLog : IDisposable
    {
        /// <summary>
        ///     Name of the author, must not be null or an empty string.
        /// </summary>
        string Author { get; set; }

        /// <summary>
        ///     Creates a change log entry and inserts it into the database.
        /// </summary>
        /// <param name="action"> The change log action. </param>
        /// <param name="uri"> The uri of the changed entity.</param>
        /// <param name="contentType"> The content type of the changed entity.</param>
        /// <param name="changedEntityType"> The type of the changed entity.</param>
        /// <param name="changedEntityName"> The name of the changed entity.</param>
        /// <param name="changes"> The changes of the entity, can be null.</param>
        /// <param name="subType"> The subType of the changed entity, can be null.</param>
        /// <param name="changedNodes"> A xml change log.</param>
        EntityKey CreateChangeLogEntry(
            ChangeLogAction action,
            string uri,
            string contentType,
            string changedEntityType,
            string changedEntityName,
            IEnumerable<XElement> changes = null,
            string subType = null,
            XElement changedNodes = null);

        /// <summary>
        ///     Creates an association change log entry and inserts it into the database.
        /// </summary>
        /// <param name="action">The change log action.</param>
        /// <param name="uri">The uri of the changed entity.</param>
        /// <param name="entityType1">Type of the 1st entity.</param>
        /// <param name="entityName1">Name of the 1st entity.</param>
        /// <param name="entityType2">Type of the 2nd entity.</param>
        /// <param name="entityName2">Name of the 2nd entity.</param>
        EntityKey CreateChangeLogAssociationEntry(
            ChangeLogAction action,
            string uri,
            string entityType1,
            string entityName1,
            string entityType2,
            string entityName2);

        /// <summary>
        ///     Creates an undo/redo change log entry and inserts it into the database.
        /// </summary>
        /// <param name="action">The change log action.</param>
        /// <param name="content">the undo log entry which should be stored.</param>
        /// <returns>The primary key of the created change log entry</returns>
        EntityKey CreateChangeLogUndoRedoEntry(ChangeLogAction action, UndoLogEntry content);

        /// <summary>
        /// Records that an entity was moved from one parent to another. Parents are given by name,
        /// not by key.
        /// </summary>
        EntityKey CreateChangeLogMoveEntry(
            string changedObjectUri,
            string movingEntityName,
            string oldParentName,
            string newParentName);

        /// <summary>
        ///     Creates a change log entries for the technical data import.
        ///     and inserts it into the database.
        /// </summary>
        /// <param name="importUrlValue">The import url of the csv file.</param>
        /// <param name="fileNameValue">The name of the csv file.</param>
        /// <returns>The id of the change log entry.</returns>
        EntityKey CreateChangeLogImportGroupAddressesEntry(
            string importUrlValue,
            string fileNameValue);

        /// <summary>
        ///     Creates a change log entries for the technical data import and inserts it into the database.
        /// </summary>
        /// <param name="key">The key for the message which should be created.</param>
        /// <param name="parameter">The parameter which should be inserted in the message.</param>
        /// <returns>The id of the change log entry.</returns>
        EntityKey CreateChangeLogKeyedEntry(
            string key,
            string parameter);
    }
}
