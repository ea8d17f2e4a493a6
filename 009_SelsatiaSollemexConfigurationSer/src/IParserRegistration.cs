/*
 * Finds entity parsers by model, by interface type, by category, or by category together with XML
 * content.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IParserRegistration
    {
        IEntityParser GetParserByModel(IServiceObject model);

        IEnumerable<IEntityParser> GetParsersByCategory(EntityType entityType);

        IEntityParser GetParserByInterface<T>(T model);

        /// <summary>
        /// Picks one parser for a category and XML element, while GetParsersByCategory returns all
        /// of them.
        /// </summary>
        IEntityParser GetSuitableParser(EntityType category, XElement xml);
    }
}
