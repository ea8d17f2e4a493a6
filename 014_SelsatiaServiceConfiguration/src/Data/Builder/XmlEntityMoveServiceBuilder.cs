using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Service.Move;
using Selsatia.Service.Configuration.Service.Move.Manipulator;
using Selsatia.Service.Configuration.Xml.Parser;
using System.ServiceModel;

namespace Selsatia.Service.Configuration.Data.Builder
{
    /// <summary>
    /// Builds an <see cref="XmlEntityMoveService"/>
    /// </summary>
    public class XmlEntityMoveServiceBuilder
    {
        /// <summary>
        /// The default parser is used unless WithDocumentFactory replaces it.
        /// </summary>
        private IDocumentParser documentParser = new GenericDocumentParser();

        private IDataContext dataContext;
        private IEventCollector eventCollector;

        /// <summary>
        /// Flat import flag
        /// </summary>
        private bool flatImport;
        /// <summary>
        /// When set, this importer takes precedence, and the manipulator and key factory are
        /// ignored.
        /// </summary>
        private IXmlEntityImportService importService;
        private IEntityManipulator<XmlEntity> entityManipulator;
        private IEntityKeyFactory entityKeyFactory;
        private IDataModelService dataModelService;

        /// <summary>
        ///     Set DataContext
        /// </summary>
        /// <param name="theDataContext">DataContext</param>
        /// <returns>This for method chaining</returns>
        public XmlEntityMoveServiceBuilder WithDataContext(IDataContext theDataContext)
        {
            this.dataContext = theDataContext;
            return this;
        }

        public XmlEntityMoveServiceBuilder WithDataModelService(IDataModelService value)
        {
            dataModelService = value;
            return this;
        }

        /// <summary>
        /// sets the event collector
        /// </summary>
        public XmlEntityMoveServiceBuilder WithEventCollector(IEventCollector value)
        {
            eventCollector = value;
            return this;
        }

        /// <summary>
        /// Sets the DocumentFactory to use.
        /// </summary>
        /// <param name="value">The DocumentFactory to use</param>
        /// <returns>The XmlEntityMoveServiceBuilder for chaining</returns>
        public XmlEntityMoveServiceBuilder WithDocumentFactory(IDocumentParser value)
        {
            this.documentParser = value;
            return this;
        }

        /// <summary>
        /// Sets whether the flat import should be performed.
        /// </summary>
        /// <param name="value"><see langword="true"/> if flat import should be performed</param>
        /// <returns>The XmlEntityMoveServiceBuilder for chaining</returns>
        public XmlEntityMoveServiceBuilder WithFlatImport(bool value)
        {
            flatImport = value;
            return this;
        }

        /// <summary>
        /// Sets the XmlEntityImportService to use.
        /// </summary>
        /// <param name="value">The XmlEntityImportService to use</param>
        /// <returns>The XmlEntityMoveServiceBuilder for chaining</returns>
        public XmlEntityMoveServiceBuilder WithImporter(IXmlEntityImportService value)
        {
            importService = value;
            return this;
        }

        /// <summary>
        /// Sets the IEntityManipulator used to manipulate entities. This is only used if no custom importService is set.
        /// </summary>
        /// <param name="value">The IEntityManipulator to use</param>
        /// <returns>The XmlEntityMoveServiceBuilder for chaining</returns>
        public XmlEntityMoveServiceBuilder WithEntityManipulator(IEntityManipulator<XmlEntity> value)
        {
            entityManipulator = value;
            return this;
        }

        /// <summary>
        ///     Build resulting object
        /// </summary>
        /// <returns>
        ///     <see cref="XmlEntityMoveService" />
        /// </returns>
        public IEntityMoveService Build()
        {
            XmlEntityMoveService result;

            if (importService != null)
            {
                result = new XmlEntityMoveService(dataContext, importService, documentParser, flatImport, eventCollector);
            }
            else
            {
                // The default importer shares the move service's data context, so both work on the
                // same data.
                result = new XmlEntityMoveService(dataContext, new XmlEntityImportService(dataContext, dataModelService, entityManipulator, entityKeyFactory), documentParser, flatImport, eventCollector);
            }

            return result;
        }

        /// <summary>
        /// Only used by the default importer that Build creates.
        /// </summary>
        public XmlEntityMoveServiceBuilder WithEntityKeyFactory(IEntityKeyFactory value)
        {
            entityKeyFactory = value;
            return this;
        }
    }
}
