/*
 * Writes a set of collections as an Atom 1.0 feed document to an output stream, then releases the
 * data context it was built with. The serializer receives an XmlWriter that uses the UTF-8
 * encoding passed to the base class. That writer is disposed, flushing its output, before the
 * context goes back to the pool.
 */
using Selsatia.Service.Configuration.Assembler;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Handler.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Selsatia.Service.Configuration.DataObject
{
    /// <summary>
    ///     DataObject for Feed Entries
    /// </summary>
    public class Atom10ListOfFeedsDataObject : TextDataObject, IAtomFeedDataObject
    {
        private readonly IDictionary<Uri, CollectionData> collections;
        private readonly IAtomSerializer atomSerializer;
        private readonly IDataContext dataContext;
        private readonly IDataContextPool dataContextPool;

        public Atom10ListOfFeedsDataObject(IDictionary<Uri, CollectionData> collections, IAtomSerializer atomSerializer, IDataContext dataContext, IDataContextPool dataContextPool) : base(Definitions.Atom10FeedMediaType, Encoding.UTF8)
        {
            this.collections = collections;
            this.atomSerializer = atomSerializer;
            this.dataContext = dataContext;
            this.dataContextPool = dataContextPool;
        }

        /// <inheritdoc />
        public override void Serialize(Stream outputStream)
        {
            try
            {
                var xmlWriterSettings = new XmlWriterSettings
                {
                    Encoding = Encoding
                };

                using (XmlWriter xmlOutputStreamWriter = XmlWriter.Create(outputStream, xmlWriterSettings))
                {
                    atomSerializer.WriteFeeds(collections, xmlOutputStreamWriter);
                }
            }
            finally
            {
                // Runs even when writing fails. The context is handed to the pool only when both
                // the context and the pool were supplied; otherwise it is left to the caller.
                if (dataContext != null && dataContextPool != null)
                {
                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }

        /// <inheritdoc />
        public override void Deserialize(Stream inStream)
        {
            // Only output is supported; reading a feed back in always throws.
            throw new NotSupportedException();
        }
    }
}
