/*
 * Creates entity retrievers over a caller-supplied entry list, and every retriever it builds
 * shares the same key factory and XML interpreter creator. Each call returns a new EntityRetriever
 * bound to the given list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    public class EntityRetrieverFactory : IEntityRetrieverFactory
    {
        private readonly IKeyFactory keyFactory;
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        public EntityRetrieverFactory(IKeyFactory keyFactory, Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.keyFactory = keyFactory;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public IEntityRetriever CreateEntityRetriever(IList<IEntry> entries)
        {
            // The list is handed over as it is; this factory makes no copy of it.
            return new EntityRetriever(entries, keyFactory, xmlInterpreterCreator);
        }
    }
}
