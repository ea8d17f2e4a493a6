/*
 * Creates new XML entries from templates. It derives a parent uri, asks IdObject for a new id of
 * the entity type under that uri, and fetches the template for the template type. It then runs the
 * caller's setter actions over that template and hands id, template and entity type to the
 * injected entry creator.
 */
namespace Selsatia.Sollemex.Core.Import.Tools
{
    using System;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
    using Selsatia.Sollemex.Universal.Types;

    public class EntryService : IEntryService
    {
        private const string XmlEntityFileExtension = ".xml";

        private readonly ITemplateFetcher templateFetcher;
        private readonly Func<IIdObject, XElement, QualifiedName, IXmlEntry> createXmlEntry;

        public EntryService(ITemplateFetcher templateFetcher, Func<IIdObject, XElement, QualifiedName, IXmlEntry> createXmlEntry)
        {
            this.templateFetcher = templateFetcher;
            this.createXmlEntry = createXmlEntry;
        }

        #region Public methods

        public IXmlEntry CreateEntry(EntityType templateType, QualifiedName entityType, IXmlEntry parent, params Action<IXmlInterpreter, IIdObject>[] setValues)
        {
            // Drops the last four characters of the parent's FileName, the length of ".xml", so
            // "a/b.xml" gives the parent uri "a/b". A name shorter than four characters makes
            // Substring throw.
            string parentUri = parent.FileName.Substring(0, parent.FileName.Length - XmlEntityFileExtension.Length);
            return this.CreateEntry(templateType, entityType, parentUri, setValues);
        }

        public IXmlEntry CreateEntry(EntityType templateType, QualifiedName entityType, string parentUri, params Action<IXmlInterpreter, IIdObject>[] setValues)
        {
            IdObject newId = IdObject.CreateNewId(parentUri, entityType);
            XElement template = this.templateFetcher.GetTemplate(templateType);
            // Each setValues action fills the new entry's template, given its interpreter and id.
            var xmlInterpreter = new XmlInterpreter(template);
            // The actions run in array order, so a later one can overwrite a value that an earlier
            // one set. With no actions, the creator is called straight after the interpreter is
            // built.
            foreach (var setValue in setValues)
            {
                setValue(xmlInterpreter, newId);
            }

            return this.createXmlEntry(newId, template, entityType);
        }

        #endregion
    }
}
