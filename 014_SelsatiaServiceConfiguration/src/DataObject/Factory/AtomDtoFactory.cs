namespace Selsatia.Service.Configuration.DataObject.Factory
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Xml;
  using System.Xml.Linq;

  using Selsatia.BaseSystem.Data;
  using Selsatia.BaseSystem.Data.Association;
  using Selsatia.BaseSystem.Dto.Association;
  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.Assembler;
  using Selsatia.Service.Configuration.Assembler.ChangeEvent;
  using Selsatia.Service.Configuration.Data.DataContext;
  using Selsatia.Service.Configuration.Data.DataContext.Pool;
  using Selsatia.Service.Configuration.DataModel;
  using Selsatia.Service.Configuration.Event.Args;
  using Selsatia.Service.Configuration.Handler.CollectionInfo;
  using Selsatia.Service.Configuration.Handler.Data;
  using Selsatia.Service.Configuration.Service.DataModel;

  using DataModelAccess = Selsatia.Service.Configuration.DataModel.Access;
  using Access = Selsatia.Service.Configuration.Assembler.Access;

  /// <summary>
  /// Builds the data objects the service answers with: Atom entries and feeds, XML documents and
  /// binary streams.
  /// </summary>
  public class AtomDtoFactory : IDtoFactory
  {
    private readonly IAtomSerializer atomSerializer;

    private readonly IAssociationDocumentParser associationDocumentParser;

    private readonly IChangesEventDocumentSerializer changesEventDocumentSerializer;

    private readonly IChangesEventDocumentFactory documentFactory;

    private readonly IDataModelService dataModelService;

    private readonly IDataContextPool dataContextPool;

    private readonly ILinkFactory linkFactory;

    public AtomDtoFactory(
      IAtomSerializer atomSerializer, 
      IAssociationDocumentParser parser, 
      IChangesEventDocumentSerializer changesEventDocumentSerializer, 
			IChangesEventDocumentFactory documentFactory,
      IDataModelService dataModelService, 
      IDataContextPool dataContextPool, 
      ILinkFactory linkFactory)
    {
      this.atomSerializer = atomSerializer;
      this.associationDocumentParser = parser;
      this.changesEventDocumentSerializer = changesEventDocumentSerializer;
			this.documentFactory = documentFactory;
      this.dataModelService = dataModelService;
      this.dataContextPool = dataContextPool;
      this.linkFactory = linkFactory;
    }

    /// <summary>
    /// Maps data-model access to serializer access; any other value throws, so adding a new access
    /// value needs a case here.
    /// </summary>
    public static Access Convert(DataModelAccess access)
    {
      switch (access)
      {
        case DataModelAccess.Read:
          return Access.Read;
        case DataModelAccess.Write:  
          return Access.Write;
        case DataModelAccess.ReadWrite:
          return Access.ReadWrite;
        default:
          throw new NotImplementedException(string.Format("Access conversion of value '{0}' not implemented!", access));
      }
    }

    #region Implementation of IDataObjectFactory

    /// <summary>
    /// Create a new IDataObject from the given IEventCollection.
    /// </summary>
    /// <param name="eventCollection">The event collection that is used to generate the IDataObject.</param>
    /// <returns>A IDataObject.</returns>
    public IDataObject Create(IEventCollection eventCollection)
    {
    	// The event collection is turned into a document first, then serialized to XML.
    	var document = this.documentFactory.Create(eventCollection);
      var changesEventDocumentElement = this.changesEventDocumentSerializer.Serialize(document);

      return new XmlDataObject(Definitions.ContentTypeApplicationXmlChangesEvent, Encoding.UTF8, changesEventDocumentElement);
    }

    public IDataObject Create(IChangesEventDocument changesEventDocument)
    {
      var changesEventDocumentElement = this.changesEventDocumentSerializer.Serialize(changesEventDocument);
      return new XmlDataObject(Definitions.ContentTypeApplicationXmlChangesEvent, Encoding.UTF8, changesEventDocumentElement);
    }

    public IDataObject Create(IEntity entity, RestUri selfUrl)
    {
      // The cast fails when the URL resolves to an association collection, which is not
      // modifiable; the collection's access controls what the entry exposes.
      var collection = (ModifiableCollection)this.dataModelService.Get(selfUrl).GetCollection(selfUrl.ToString());
      
      var entryObject = new Atom10EntryDataObject(
        this.atomSerializer.CreateEntry(entity, selfUrl, Convert(collection.Access)));

      return entryObject;
    }

    /// <summary>
    /// Creates a data object that contains entries for the entities which 
    /// are fetched from the given IQueryable in the server side handler. In other words,
    /// the data object that this method creates contains references to data which
    /// is available on the server side only and thus is deffered until the object is really written
    /// to the output stream.
    /// </summary>
    /// <param name="entities">An enumeration of entities to include in the feed</param>
    /// <param name="selfUrl">The relative url on which this deferred store is located (always ends with /entries</param>
    /// <param name="dataContext">The database context (data store)</param>
    /// <returns>A data object that can fill a feed with data which is fetched just-in-time from a db context.</returns>
    public IDataObject Create(IEnumerable<IEntity> entities, RestUri selfUrl, IDataContext dataContext)
    {
      // Looks up the collection the same way as for a single entry; the cast carries the same
      // restriction.
      var collection = (ModifiableCollection)this.dataModelService.Get(selfUrl).GetCollection(selfUrl.ToString());
      
      // The context passes to the feed object, which returns it to the pool after serializing, so
      // the caller must not dispose it as well.
      var atomDeferredFeedDataObject = new Atom10DeferredFeedDataObject(
        selfUrl.CollectionUrn,
        selfUrl,
        Convert(collection.Access),
        entities,
        this.atomSerializer,
        dataContext,
        dataContextPool);

      return atomDeferredFeedDataObject;
    }

    /// <summary>
    /// Creates a IDataObject from the given associations in an egtl xml document.
    /// </summary>
    /// <param name="associations">The containing egtl:Link objects</param>
    /// <param name="baseUrl">The base url of this domain.</param>
    /// <returns>A IDataObject containing associations in egtl format.</returns>
    public IDataObject Create(IEnumerable<IAssociation> associations, RestUri baseUrl)
    {
      // Select is lazy, so links are created only while the serializer enumerates them.
      var links = associations.Select(this.linkFactory.Create);
      var egtlDocument = this.associationDocumentParser.Serialize(links);

      return new XmlDataObject(Definitions.ContentTypeApplicationXmlAssociations, Encoding.UTF8, egtlDocument);
    }

    public IDataObject Create(IDictionary<Uri, CollectionData> collections, IDataContext dataContext)
    {
      // Hands the context and pool to the list-of-feeds object, which receives the same ownership
      // of the context.
      return new Atom10ListOfFeedsDataObject(
        collections,
        this.atomSerializer,
        dataContext,
        dataContextPool);
    }

    public IDataObject Create(Stream data)
    {
      // No length is given, so ContentLength stays null.
      return new BinaryDataObject(data, Definitions.ContentTypeApplicationOctetStream);
    }


		public IDataObject Create(CollectionInfo collectionInfo)
		{
			// Answer shape is CollectionInfo holding collection and entitycount, all in the
			// configuration namespace.
			var response = new XElement(
				Definitions.ConfigurationXmlNamespace + "CollectionInfo",
				new XElement(
					Definitions.ConfigurationXmlNamespace + "collection", 
					collectionInfo.Url),
				new XElement(
					Definitions.ConfigurationXmlNamespace + "entitycount",
					collectionInfo.EntityCount));

			return new XmlDataObject(Definitions.ContentTypeApplicationXml, Encoding.UTF8, response);
		}
		
		/// <summary>
		/// Accepts only binary data objects, because the association document is read from the raw
		/// stream.
		/// </summary>
		public IEnumerable<ILink> Parse(IDataObject dto)
    {
      var binaryDto = dto as BinaryDataObject;
      if (binaryDto == null)
      {
        throw new ArgumentException("Data object must be of type binary data object");
      }

      // Disposing the reader also closes the data object's content stream, so the object cannot be
      // read again.
      using (var reader = new StreamReader(binaryDto.Content, System.Text.Encoding.UTF8))
      {
        // The returned sequence must be fully read before the reader is disposed, or a lazy result
        // would read from a closed stream.
        return this.associationDocumentParser.Parse(XmlReader.Create(reader));
      }
    }

    /// <summary>
    /// Always read-only, whatever the collection's configured access.
    /// </summary>
    public IDataObject CreateReadOnly(IEntity entity, RestUri selfUrl)
    {
      var entryObject = new Atom10EntryDataObject(
        this.atomSerializer.CreateEntry(entity, selfUrl, Access.Read));
      return entryObject;
    }

    /// <summary>
    /// Creates a write only entry.
    /// </summary>
    /// <param name="entity">The entity containing data which will be written.</param>
    /// <param name="selfUrl">The url of the entity.</param>
    /// <returns>An write only atom10 entry data object.</returns>
    public IDataObject CreatWriteOnly(IEntity entity, RestUri selfUrl)
    {
      // Always write-only, whatever the collection's configured access.
      var entryObject = new Atom10EntryDataObject(
        this.atomSerializer.CreateEntry(entity, selfUrl, Access.Write));
      return entryObject;
    }
    #endregion
  }
}
