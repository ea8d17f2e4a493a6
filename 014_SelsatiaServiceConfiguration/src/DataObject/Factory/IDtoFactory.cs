/*
 * Declares building IDataObject instances from the program's data shapes: event collections and
 * changes-event documents, single entities with a self URL, entity lists, raw streams, collection
 * info, associations under a base URL and collection dictionaries.
 */
using System.Collections.Generic;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Assembler.ChangeEvent;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Handler.CollectionInfo;
using Selsatia.Service.Configuration.Handler.Data;

namespace Selsatia.Service.Configuration.DataObject.Factory
{
    public interface IDtoFactory
    {
        IDataObject Create(IEventCollection eventCollection);

        IDataObject Create(IChangesEventDocument changesEventDocument);

        /// <summary>
        /// The single-entity overloads differ in access: plain, read-only and write-only, each with
        /// the entity's self URL.
        /// </summary>
        IDataObject Create(IEntity entity, RestUri selfUrl);

        IDataObject CreateReadOnly(IEntity entity, RestUri selfUrl);

        IDataObject CreatWriteOnly(IEntity entity, RestUri selfUrl);

        /// <summary>
        /// The entity list and collection dictionary overloads also take a data context.
        /// </summary>
        IDataObject Create(IEnumerable<IEntity> entities, RestUri selfUrl, IDataContext dataContext);

        IDataObject Create(Stream data);

        IDataObject Create(CollectionInfo collectionInfo);

        IDataObject Create(IEnumerable<IAssociation> associations, RestUri baseUrl);
        IDataObject Create(IDictionary<System.Uri, CollectionData> collections, IDataContext dataContext);
    }
}
