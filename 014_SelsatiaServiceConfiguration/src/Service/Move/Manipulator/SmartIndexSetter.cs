/*
 * Document manipulator that writes one smart index string, fixed at construction, into typed
 * element documents before the base class rebuilds the entity content.
 */
using System;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.Data.Factory;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Entity;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Service.Move.Manipulator
{
    public class SmartIndexSetter : DocumentManipulator
    {
        private readonly string smartIndex;

        public SmartIndexSetter(IDocumentParser documentParser, IEntityContentFactory entityFactory, 
            string smartIndex)
            : base(documentParser, entityFactory)
        {
            // Only null is rejected here; the value is otherwise stored as given.
            if (smartIndex == null) throw new ArgumentNullException("smartIndex");
            this.smartIndex = smartIndex;
        }

        public override void OnDocumentManipulate(IDocument document)
        {
            // Other document types are left unchanged, but the base class still rebuilds their
            // content from the parsed document.
            if (document is ITypedElementDocument)
            {
                ((ITypedElementDocument)document).SmartIndex = this.smartIndex;
            }
        }
    }
}
