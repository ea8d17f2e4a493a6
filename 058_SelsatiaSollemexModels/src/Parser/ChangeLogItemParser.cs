/*
 * Turns a syndication item with XML content into a change log service object. It loads that XML
 * into the shared interpreter, reads the SubType from it, and hands creation to the first
 * registered subtype parser that accepts the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Models.Parser
{
    /// <summary>
    /// Parser for the base change log model
    /// </summary>
    public class ChangeLogItemParser : EntityParser, IEntityParser
    {
        /// <summary>
        /// Lazy means a subtype parser is built only when the lookup reaches it. Because the search
        /// stops at the first match, parsers after it are never built.
        /// </summary>
        private readonly IEnumerable<Lazy<IChangeLogItemParser>> changeLogParsers;

        public ChangeLogItemParser(IXmlInterpreter xmlInterpreter, IEnumerable<Lazy<IChangeLogItemParser>> changeLogParsers)
            : base(xmlInterpreter)
        {
            this.changeLogParsers = changeLogParsers;
        }

        public string SubType
        {
            // The value comes from whatever XML was last given to the interpreter, so it only
            // means something after Create has set XmlFile.
            get { return XmlInterpreter.GetNodeValue("SubType"); }
        }

        public IServiceObject Create(System.ServiceModel.Syndication.SyndicationItem syndicationItem)
        {
            var content = ((System.ServiceModel.Syndication.XmlSyndicationContent)syndicationItem.Content).ReadContent<XElement>();
            // This must come before the parser lookup, because SubType reads from the
            // interpreter's current document.
            XmlInterpreter.XmlFile = content;

            // When several parsers accept the same subtype, the order of the injected sequence
            // decides which one wins.
            var parser = changeLogParsers.FirstOrDefault(clp => clp.Value.CanCreate(SubType));
            if (parser == null)
            {
                // An unknown subtype gives null instead of an error, so callers must check for
                // null.
                return null;
            }
            
            var chLog = parser.Value.Create(syndicationItem.CreateIdObject(), content);
            InternalParse(chLog);

            return chLog;
        }

        public XElement Serialize(IServiceObject model)
        {
            throw new NotImplementedException();
        }

        protected override void UpdateProperties(IServiceObject model)
        {

        }

        protected override void InternalParse(IServiceObject serviceObject)
        {
            
        }
    }
}
