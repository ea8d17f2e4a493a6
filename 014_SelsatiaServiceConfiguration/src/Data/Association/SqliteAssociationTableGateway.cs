/*
 * Builds the SQL commands for an association table whose rows link two entity ids (id1, id2) with
 * a type uid, a removable flag and one sort index per end, joined against an entity table that
 * holds each entity's URL. Each method creates an IDbCommand on the given connection and returns
 * it unexecuted; the caller runs and disposes it. Table names are placed into the SQL text. Values
 * go in as named parameters, except in the multi-id query, which inlines quoted literals. The
 * AccessEntitiesMarkedForUndo flag, set between calls, decides whether the commands that read it
 * leave out rows with a non-null undologid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Data.Association
{
    public class SqliteAssociationTableGateway
    {
        /// <summary>
        /// Association table name, formatted into every command except the entity count.
        /// </summary>
        private readonly string tableName;
        /// <summary>
        /// Entity table, joined twice (m1 for id1, m2 for id2) to fetch URLs, and counted by
        /// CreateSelectCountOfIdsCommand.
        /// </summary>
        private readonly string entityTableName;

        public SqliteAssociationTableGateway(string tableName, string entityTableName)
        {
            // The entity table name is rejected only when null, while the association table name
            // must also be non-empty.
            if (entityTableName == null)
                throw new ArgumentNullException("entityTableName");

            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentException("tableName");

            this.tableName = tableName;
            this.entityTableName = entityTableName;
        }

        /// <summary>
        /// False by default, so undo-marked rows are hidden. It is read each time a command is
        /// built, so a change affects only later commands. CreateSelectCommand,
        /// CreateSelectAssociationCommand and CreateExistsCommand always hide such rows, and the
        /// two delete commands never filter on them.
        /// </summary>
        public bool AccessEntitiesMarkedForUndo { get; set; }

        public IDbCommand CreateInsertAssociationWithPrimaryKeyCommand(IDbConnection connection, string id,
                                                                      RestUri associationEntityUrl, string id1,
                                                                      string id2, string associationUid,
                                                                      string removable, string sortIndex1,
                                                                      string sortIndex2)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // The parameter names below must match these placeholders one for one; removable
            // arrives as text such as "true".
            command.CommandText = String.Format(
                @"INSERT INTO {0} (id, url, id1, id2, associationuid, removable, sortindex1, sortindex2) VALUES (@id, @url, @id1, @id2, @associationuid, @removable, @sortindex1, @sortindex2)",
                tableName);

            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            var urlParameter = command.CreateParameter();
            urlParameter.ParameterName = "@url";
            // The RestUri object itself is passed as the value; it is not converted to a string
            // here.
            urlParameter.Value = associationEntityUrl;
            command.Parameters.Add(urlParameter);

            var id1Parameter = command.CreateParameter();
            id1Parameter.ParameterName = "@id1";
            id1Parameter.Value = id1;
            command.Parameters.Add(id1Parameter);

            var id2Parameter = command.CreateParameter();
            id2Parameter.ParameterName = "@id2";
            id2Parameter.Value = id2;
            command.Parameters.Add(id2Parameter);

            var associationUidParameter = command.CreateParameter();
            associationUidParameter.ParameterName = "@associationuid";
            associationUidParameter.Value = associationUid;
            command.Parameters.Add(associationUidParameter);

            var removableParameter = command.CreateParameter();
            removableParameter.ParameterName = "@removable";
            removableParameter.Value = removable;
            command.Parameters.Add(removableParameter);

            var sortIndex1Parameter = command.CreateParameter();
            sortIndex1Parameter.ParameterName = "@sortindex1";
            sortIndex1Parameter.Value = sortIndex1;
            command.Parameters.Add(sortIndex1Parameter);

            var sortIndex2Parameter = command.CreateParameter();
            sortIndex2Parameter.ParameterName = "@sortindex2";
            sortIndex2Parameter.Value = sortIndex2;
            command.Parameters.Add(sortIndex2Parameter);

            return command;
        }

        public IDbCommand CreateDeleteAssociationCommand(IDbConnection connection, string id1, string id2)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Matches both end orders, so it removes every association between the two ids, of any
            // uid and whether or not marked for undo.
            command.CommandText = String.Format(
                @"DELETE FROM {0}" +
                @" WHERE ((id1=@id1 AND id2=@id2) OR (id2=@id1 AND id1=@id2))", tableName);

            var id1Parameter = command.CreateParameter();
            id1Parameter.ParameterName = "@id1";
            id1Parameter.Value = id1;
            command.Parameters.Add(id1Parameter);

            var id2Parameter = command.CreateParameter();
            id2Parameter.ParameterName = "@id2";
            id2Parameter.Value = id2;
            command.Parameters.Add(id2Parameter);

            return command;
        }

        public IDbCommand CreateDeleteByPrimaryIdAssociationCommand(IDbConnection connection, string id)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Removes a single row by primary id, whatever its undo-log state.
            command.CommandText = String.Format(
                @"DELETE FROM {0}" +
                @" WHERE (id=@id)", tableName);

            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            return command;
        }

        public IDbCommand CreateSelectCountExistingAssociationCommand(IDbConnection connection,
                                                                      string id1, string id2, string associationUid)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // COUNT always yields one row, and either end order matches. With the flag false the
            // text ends in "AND (associationuid=@associationuid) AND undologid ISNULL;", and
            // ISNULL is SQLite's postfix form of IS NULL.
            command.CommandText = String.Format(
                @"SELECT COUNT(id1) FROM {0}" +
                @" WHERE ((id1=@id1 AND id2=@id2) OR (id2=@id1 AND id1=@id2)) AND (associationuid=@associationuid) {1};",
                tableName,
                AccessEntitiesMarkedForUndo ? String.Empty : "AND undologid ISNULL");

            var id1Parameter = command.CreateParameter();
            id1Parameter.ParameterName = "@id1";
            id1Parameter.Value = id1;
            command.Parameters.Add(id1Parameter);

            var id2Parameter = command.CreateParameter();
            id2Parameter.ParameterName = "@id2";
            id2Parameter.Value = id2;
            command.Parameters.Add(id2Parameter);

            var associationuidParameter = command.CreateParameter();
            associationuidParameter.ParameterName = "@associationuid";
            associationuidParameter.Value = associationUid;
            command.Parameters.Add(associationuidParameter);

            return command;
        }

        public IDbCommand CreateSelectAssociationsByUidCommand(IDbConnection connection, string id, string associationUid)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Each half puts the non-queried end first, as the reading code expects. The join
            // conditions sit in WHERE, so a row whose end entity is absent from the entity table
            // is dropped, and UNION removes identical rows.
            command.CommandText = String.Format(
                        @"SELECT a.id2,m2.url as uri2,m1.url as uri1,a.id,a.associationuid,a.removable, a.sortindex2, a.sortindex1 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE(a.id1=@id AND a.associationuid=@associationuid {2} AND m2.id = a.id2 AND m1.id = a.id1)" +
                        @"  UNION SELECT a.id1,m1.url as uri1,m2.url as uri2,a.id,a.associationuid,a.removable, a.sortindex1, a.sortindex2 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE(a.id2=@id AND a.associationuid=@associationuid {2} AND m2.id = a.id2 AND m1.id = a.id1);",
                tableName, entityTableName, AccessEntitiesMarkedForUndo ? String.Empty : "AND a.undologid ISNULL");

            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            var associationUidParameter = command.CreateParameter();
            associationUidParameter.ParameterName = "@associationuid";
            associationUidParameter.Value = associationUid;
            command.Parameters.Add(associationUidParameter);

            return command;
        }

        public IDbCommand CreateSelectAssociationsByRelatedIdsCommand(IDbConnection connection, string id)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Same layout as the uid-filtered query but without the uid condition, so associations
            // of every type come back and column 4 tells them apart.
            command.CommandText = String.Format(@"SELECT a.id2,m2.url as uri2,m1.url as uri1,a.id,a.associationuid,a.removable, a.sortindex2, a.sortindex1 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.id1=@id {2} AND m2.id = a.id2 AND m1.id = a.id1)" +
                        @"  UNION SELECT a.id1,m1.url as uri1,m2.url as uri2,a.id,a.associationuid,a.removable, a.sortindex1, a.sortindex2 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.id2=@id {2} AND m2.id = a.id2 AND m1.id = a.id1);",
                tableName, entityTableName, AccessEntitiesMarkedForUndo ? String.Empty : "AND a.undologid ISNULL");
            
            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            return command;
        }

        public IDbCommand CreateSelectAssociationsByRelatedIdsCommand(IDbConnection connection, IEnumerable<string> ids)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Each partition from Partition(1100) adds one pair of SELECTs, and the pairs are
            // chained with UNION, so a row repeated across partitions appears once.
            foreach(var partition in ids.Partition(1100))
            {
                // A new command's CommandText may be null or empty, and IsNullOrEmpty covers both,
                // so only later partitions get a leading UNION.
                if(!string.IsNullOrEmpty(command.CommandText))
                {
                    command.CommandText += " UNION ";
                }

                // Ids are inlined, not bound. Each one is wrapped in single quotes with inner
                // quotes doubled, so a'b becomes 'a''b'. A null id becomes null, which matches
                // nothing inside IN.
                var idsString = string.Join(", ", partition.Select(v => v != null ? string.Format("'{0}'", v.Replace("'", "''")) : "null"));
                // Placeholder {3} is the id list and {2} the undo filter. The first half puts the
                // matched id1 end first; the second half swaps so the matched id2 end is first,
                // swapping the sort indices to match.
                command.CommandText += string.Format(
                    @"SELECT a.id1,a.id2,m2.url as uri2,m1.url as uri1,a.id,a.associationuid,a.removable, a.sortindex1, a.sortindex2 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.id1 IN ({3}) {2} AND m2.id = a.id2 AND m1.id = a.id1)" +
                    @"  UNION SELECT a.id2,a.id1,m1.url as uri1,m2.url as uri2,a.id,a.associationuid,a.removable, a.sortindex2, a.sortindex1 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.id2 IN ({3}) {2} AND m2.id = a.id2 AND m1.id = a.id1)",
                    tableName, entityTableName, AccessEntitiesMarkedForUndo ? String.Empty : "AND a.undologid ISNULL", idsString);
            }

            // The terminator is added once, after all partitions.
            command.CommandText += ";";
            return command;
        }

        public IDbCommand CreateSelectByIdCommand(IDbConnection connection, string id)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Unlike the related-id queries, the ends keep stored order: id1 and its URL, then id2
            // and its URL.
            command.CommandText = string.Format(@"SELECT a.id1,m1.url as uri1,a.id2,m2.url as uri2,a.associationuid,a.removable, a.sortindex1, a.sortindex2 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.id=@id {2} AND m2.id = a.id2 AND m1.id = a.id1);", tableName, entityTableName, AccessEntitiesMarkedForUndo ? string.Empty : "AND a.undologid ISNULL");
            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            return command;
        }

        public IDbCommand CreateSelectCommand(IDbConnection connection, string whereCondition)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // whereCondition is placed before the fixed filters and joined with AND, so "a.x = @p"
            // gives "WHERE (a.x = @p AND a.undologid ISNULL AND ...)". No parameters are added
            // here, and undo-marked rows are always excluded.
            command.CommandText = string.Format(@"SELECT a.id1,m1.url as uri1,a.id2,m2.url as uri2,a.associationuid,a.removable,a.id,a.sortindex1,a.sortindex2 FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE ({2} a.undologid ISNULL AND m2.id = a.id2 AND m1.id = a.id1);", tableName, entityTableName, !string.IsNullOrEmpty(whereCondition) ? string.Format("{0} AND", whereCondition) : string.Empty);
            return command;
        }

        public IDbCommand CreateSelectAssociationCommand(IDbConnection connection)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // The joins only drop associations whose end entities are missing; no URL is selected.
            command.CommandText = string.Format(@"SELECT a.id1,a.id2,a.associationuid,a.id FROM {0} as a INNER JOIN {1} as m1 INNER JOIN {1} as m2 WHERE (a.undologid ISNULL AND m2.id = a.id2 AND m1.id = a.id1);", tableName, entityTableName);
            return command;
        }

        public IDbCommand CreateSelectCountOfIdsCommand(IDbConnection connection, IList<string> idsToFind)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // For two ids with the flag false, the text after the table name becomes "WHERE
            // ((id=@id0) OR (id=@id1)) AND undologid ISNULL;". Equal ids match the same row once,
            // so the count is the number of distinct existing ids.
            command.CommandText = string.Format(@"SELECT COUNT(id) FROM {0} WHERE (", entityTableName);
            for(var i = 0; i < idsToFind.Count; i++)
            {
                command.CommandText += string.Format(@"(id=@id{0})", i);
                var idParameter = command.CreateParameter();
                idParameter.ParameterName = string.Format("@id{0}", i);
                idParameter.Value = idsToFind[i];
                command.Parameters.Add(idParameter);

                if(i < idsToFind.Count -1)
                {
                    command.CommandText += " OR ";
                }
            }
            command.CommandText += ")";

            // Here the undo filter applies to the entity table, not to associations.
            if (!AccessEntitiesMarkedForUndo)
            {
                command.CommandText += " AND undologid ISNULL";
            }

            command.CommandText += ";";
            return command;
        }

        public IDbCommand CreateExistsCommand(IDbConnection connection, string id)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.Text;

            // Reads only the created column of the association table; any returned row means the
            // id exists and is not marked for undo.
            command.CommandText = string.Format(@"SELECT created FROM {0} WHERE (id = @id AND undologid ISNULL);", tableName);
            var idParameter = command.CreateParameter();
            idParameter.ParameterName = "@id";
            idParameter.Value = id;
            command.Parameters.Add(idParameter);

            return command;
        }
    }
}
