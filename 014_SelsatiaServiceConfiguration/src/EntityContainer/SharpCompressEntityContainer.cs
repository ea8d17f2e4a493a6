/*
 * Writes entities and associations as files into a deflate-compressed zip archive on a caller's
 * stream. Open must come first, since every Add goes through the writer it creates. Close, or
 * Dispose which calls it, disposes the writer and clears the field, so repeated calls do nothing.
 * Each file is named after the item's url plus a dot and an extension from EntityContainerConsts,
 * e.g. url /cfg/a as xml becomes /cfg/a.xml, which the reader later strips off again.
 */
using System;
using System.IO;
using System.Text;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Dto.Association;
using SharpCompress.Common;
using SharpCompress.Writers;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class SharpCompressEntityContainer : IEntityContainer, IDisposable
    {
        #region fields

        private readonly IAssociationDocumentParser associationDocumentParser;

        //Fields
        private IWriter writer;

        #endregion

        #region constructors and destructors

        public SharpCompressEntityContainer(IAssociationDocumentParser associationDocumentParser)
        {
            if (associationDocumentParser == null)
            {
                throw new ArgumentNullException("associationDocumentParser");
            }
            this.associationDocumentParser = associationDocumentParser;
        }

        #endregion

        #region properties

        /// <summary>
        ///     Flushing is not supported in SharpCompress
        /// </summary>
        public bool Flush => true;

        #endregion

        #region implicit and explicit interface implementations

        public void Dispose()
        {
            Close();
        }

        public void Open(Stream outputStream)
        {
            writer = WriterFactory.Open(outputStream, ArchiveType.Zip, CompressionType.Deflate);
        }

        public void Add(ILink association)
        {
            // Null associations are skipped; any other is serialized by the parser and stored as
            // text under its self url.
            if (association != null)
            {
                PutNextEntry(association.SelfUrl.ToString(), EntityContainerConsts.AssociationFilenameExtension,
                    associationDocumentParser.Serialize(association).ToString());
            }
        }

        public void Add(IEntity entity)
        {
            // XmlEntity is tested first, so an object that is both kinds is written as a document;
            // any other entity type throws NotSupportedException.
            var xmlEntity = (object) entity as XmlEntity;
            if (xmlEntity != null)
            {
                HandleDocumentEntity(xmlEntity);
                return;
            }
            var fileEntity = (object) entity as IFileEntity;
            if (fileEntity != null)
            {
                HandleFileEntity(fileEntity);
                return;
            }

            throw new NotSupportedException();
        }

        public void Close()
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// File content arrives as a string here and is written as UTF-8 text exactly like
        /// documents, differing only in the bin extension.
        /// </summary>
        private void HandleFileEntity(IFileEntity entity)
        {
            PutNextEntry(entity.Url.ToString(), EntityContainerConsts.FileFilenameExtension, entity.Content);
        }

        private void HandleDocumentEntity(XmlEntity xmlEntity)
        {
            PutNextEntry(xmlEntity.Url.ToString(), EntityContainerConsts.XmlFilenameExtension, xmlEntity.Content);
        }

        private void PutNextEntry(string fileName, string filenameExtension, string content)
        {
            // The memory stream is disposed as soon as Write returns, so the writer must have
            // taken the whole content by then.
            using (var memoryStream = new MemoryStream())
            {
                //Write string to stream
                var bytes = Encoding.UTF8.GetBytes(content);
                memoryStream.Write(bytes, 0, bytes.Length);
                memoryStream.Position = 0; //Must reset position
                PutNextEntry(fileName, filenameExtension, memoryStream);
            }
        }

        private void PutNextEntry(string fileName, string filenameExtension, Stream content)
        {
            // Each file gets the current UTC time as its timestamp.
            writer.Write(fileName + "." + filenameExtension, content, DateTime.UtcNow);
        }

        #endregion
    }
}
