/*
 * Wraps an Atom feed whose entries are written only when Serialize runs. The constructors store
 * the feed id, URL, access and entity sequence, and Serialize passes them to the IAtomSerializer
 * through an XmlWriter. When the object is built with a data context and pool, that context goes
 * back to the pool after writing, whether or not writing succeeded.
 */
namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;

  using Selsatia.BaseSystem.Data;
  using Selsatia.BaseSystem.ExtensionMethods;
  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.Assembler;
  using Selsatia.Service.Configuration.Data.DataContext;
  using Selsatia.Service.Configuration.Data.DataContext.Pool;

  public class Atom10DeferredFeedDataObject : TextDataObject, IAtomFeedDataObject
  {
    private readonly Uri selfUrl;

    private readonly string atomId;

    private readonly Access access;

    private readonly IEnumerable<IEntity> entities;

    private readonly IAtomSerializer serializer;

    /// <summary>
    /// Null when the shorter constructor was used, and then Serialize releases no context.
    /// </summary>
    private readonly IDataContext dataContext;

    private readonly IDataContextPool dataContextPool;

    public Atom10DeferredFeedDataObject(string atomId, RestUri selfUrl, Access access, IEnumerable<IEntity> entities, IAtomSerializer serializer)
      : base(Definitions.Atom10FeedMediaType, System.Text.Encoding.UTF8)
    {
      if (atomId == null)
      {
        throw new ArgumentNullException("atomId");
      }

      if (selfUrl == null)
      {
        throw new ArgumentNullException("selfUrl");
      }

      if (serializer == null)
      {
        throw new ArgumentNullException("serializer");
      }

      this.selfUrl = selfUrl.TrimQuery();
      this.atomId = atomId;
      this.access = access;
      // entities is not checked for null here; it is kept as given and first handed on in
      // Serialize.
      this.entities = entities;

      this.serializer = serializer;
    }

    /// <summary>
    /// Used when the entities are read through dataContext; this object then takes over returning
    /// that context to the pool once it has been serialized.
    /// </summary>
    public Atom10DeferredFeedDataObject(string atomId, RestUri selfUrl, Access access, IEnumerable<IEntity> entities, IAtomSerializer serializer, IDataContext dataContext, IDataContextPool dataContextPool)
      : base(Definitions.Atom10FeedMediaType, System.Text.Encoding.UTF8)
    {
      if (atomId == null)
      {
        throw new ArgumentNullException("atomId");
      }

      if (selfUrl == null)
      {
        throw new ArgumentNullException("selfUrl");
      }

      if (serializer == null)
      {
        throw new ArgumentNullException("serializer");
      }

      if (dataContext == null)
      {
        throw new ArgumentNullException("dataContext");
      }

      if (dataContextPool == null)
      {
        throw new ArgumentNullException("dataContextPool");
      }

      this.selfUrl = selfUrl.TrimQuery();
      this.atomId = atomId;
      this.access = access;
      this.entities = entities;

      this.serializer = serializer;
      this.dataContext = dataContext;
      this.dataContextPool = dataContextPool;
    }

    public override void Serialize(Stream outputStream)
    {
      try
      {
        var settings = new XmlWriterSettings { Encoding = this.Encoding };

        // Disposing the writer flushes the feed before the finally block runs, so all output is
        // written before the context is released; with default settings the output stream itself
        // stays open.
        using (var writer = XmlWriter.Create(outputStream, settings))
        {
          this.serializer.WriteFeed(this.atomId, this.entities, this.selfUrl, this.access, writer);
        }
      }
      finally
      {
        // Runs even if WriteFeed throws, so the context is returned to the pool on every Serialize
        // call that has one.
        if (this.dataContext != null && this.dataContextPool != null)
        {
          this.dataContextPool.DisposeContext(this.dataContext);
        }
      }
      
    }

    public override void Deserialize(Stream inStream)
    {
      throw new NotImplementedException();
    }
  }
}
