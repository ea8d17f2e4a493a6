/*
 * Base for entity manipulators that work on the parsed document rather than the raw content.
 * Manipulate parses the entity's content, lets the subclass change the document through
 * OnDocumentManipulate, then rebuilds the content from the changed document with the entity
 * factory. Subclasses only touch the document.
 */
using System;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.Data.Factory;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Service.Move.Manipulator
{
    public abstract class DocumentManipulator : IEntityManipulator<XmlEntity>
    {
        private readonly IDocumentParser documentParser;
        private readonly IEntityContentFactory entityFactory;

        public DocumentManipulator(IDocumentParser documentParser, IEntityContentFactory entityFactory)
        {
            if (documentParser == null) throw new ArgumentNullException("documentParser");
            if (entityFactory == null) throw new ArgumentNullException("entityFactory");
            this.documentParser = documentParser;
            this.entityFactory = entityFactory;
        }

        #region IEntityManipulator<XmlEntity> Members

        public XmlEntity Manipulate(XmlEntity entity)
        {
            IDocument document = this.documentParser.Parse(entity.Content);
            this.OnDocumentManipulate(document);
            // The entity passed in is changed in place and then returned, so the caller gets back
            // the same instance with new content.
            entity.Content = this.entityFactory.Create(document);

            return entity;
        }

        #endregion

        // ReSharper disable once MemberCanBePrivate.Global
        public abstract void OnDocumentManipulate(IDocument document);
    }
}
