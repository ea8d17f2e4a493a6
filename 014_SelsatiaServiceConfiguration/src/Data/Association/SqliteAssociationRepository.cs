/*
 * Adds writes to the association read repository. Insert checks that both end entities exist,
 * inserts a row with a caller-chosen id and reads it back through GetById; Delete removes a row by
 * its id. Both share the base's Connection and gateway and wrap failures in DataException. The
 * AccessEntitiesMarkedForUndo flag is forwarded to the gateway and changes the undo-log filter of
 * commands built after it is set.
 */
using System;
using System.Data;
using System.Globalization;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using System.Collections.Generic;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Url;
using DataException = Selsatia.BaseSystem.Data.DataException;

namespace Selsatia.Service.Configuration.Data.Association
{
    public class SqliteAssociationRepository : AssociationQueryableRepository, IAssociationRepository
    {
        public SqliteAssociationRepository(IDbConnection connection, string tableName, string entityTableName, IDbCommandFactory commandFactory)
            : base(connection, tableName, entityTableName, commandFactory)
        {
        }

        public bool AccessEntitiesMarkedForUndo
        {
            get
            {
                return TableGateway.AccessEntitiesMarkedForUndo;
            }
            set
            {
                TableGateway.AccessEntitiesMarkedForUndo = value;
            }
        }

        public IAssociation Insert(EntityKey id, RestUri associationEntityUrl, EntityKey end1, EntityKey end2,
                                   string associationUid, bool removable, string sortIndex1, string sortIndex2)
        {
            try
            {
                // For a self-association both list entries are the same id, and the OR query
                // counts that entity row once, so the expected count is 1 rather than 2. The count
                // also follows AccessEntitiesMarkedForUndo.
                using (var checkCommand = TableGateway.CreateSelectCountOfIdsCommand(Connection, new List<string>() { end1.Value, end2.Value }))
                {
                    var count = Convert.ToInt32(checkCommand.ExecuteScalar());
                    // Self case: only a count of 0 is rejected.
                    if (end1.Equals(end2) && count == 0)
                    {
                        throw new PrimaryKeyDoesNotExistException(
                            "Primary key of the entity to be associated with itself cannot be found!");
                    }

                    // Distinct ends need exactly 2. For example, one missing entity gives a count
                    // of 1, and the message shows "Found 1/2".
                    if (!end1.Equals(end2) && count != 2)
                    {
                        throw new PrimaryKeyDoesNotExistException(string.Format(
                            "Primary keys of the entities to be associated cannot be found (Found {0}/2 entities)! Ends: '{1}' & '{2}'",
                            count, end1.Value, end2.Value));
                    }

                    // bool.ToString gives "True" or "False", lowercased here to "true" or "false",
                    // the form the readers parse with XmlConvert.ToBoolean.
                    using (var commandInsert = TableGateway.CreateInsertAssociationWithPrimaryKeyCommand(
                            Connection, id.Value, associationEntityUrl, end1.Value, end2.Value, associationUid,
                            removable.ToString(CultureInfo.InvariantCulture).ToLowerInvariant(), sortIndex1, sortIndex2))
                    {
                        // A successful insert is read back through GetById, so the result carries
                        // both ends' URLs from the entity table. If no row was affected, the
                        // result is null.
                        return commandInsert.ExecuteNonQuery() > 0 ? GetById(id) : null;
                    }
                }
            }
            catch (DataException)
            {
                // A DataException passes through unchanged; any other exception is wrapped below,
                // with the original as its inner exception.
                throw;
            }
            catch (Exception e)
            {
                throw new DataException("Insert association failed!", e);
            }
        }

        public bool Delete(IAssociation association)
        {
            // Only the association's Id is used.
            return Delete(association.Id);
        }

        public bool Delete(EntityKey id)
        {
            try
            {
                using (var deleteCommand = TableGateway.CreateDeleteByPrimaryIdAssociationCommand(Connection, id.Value))
                {
                    // Deletes by primary id regardless of the undo log; returns false when no row
                    // had this id.
                    return deleteCommand.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                throw new DataException("Delete association failed!", e);
            }
        }

    }
}
