/*
 * Duplicates a service object under a new id by round-tripping it through its registered parser.
 * The model is serialized to XML, wrapped with the new id and the parser's category, and handed
 * back to the same parser to build a fresh object.
 */
namespace Selsatia.Sollemex.Core.Model
{
    using System.IO;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public class ModelDuplicator : IModelDuplicator
    {
        private readonly IParserRegistration parserRegistration;

        public ModelDuplicator(IParserRegistration parserRegistration)
        {
            this.parserRegistration = parserRegistration;
        }

        /// <summary>
        /// The "as" cast returns null when the created object is not a T.
        /// </summary>
        public T Execute<T>(IServiceObject model, IIdObject newId) where T : class, IServiceObject
        {
            return Execute(model, newId) as T;
        }

        private IServiceObject Execute(IServiceObject model, IIdObject newId)
        {
            var modelParser = parserRegistration.GetParserByModel(model);
            var parserIn = new SimpleSyndicationItem();
            // A serializer result that is not an XElement leaves Content null.
            parserIn.Content = modelParser.Serialize(model) as XElement;
            parserIn.Id = newId;
            parserIn.Category = modelParser.Category;
            return modelParser.Create(parserIn);
        }
    }
}
