/*
 * Base for parsers that fill service objects from syndication items. Parse builds an interpreter
 * over the item content, lets the subclass read it in InternalParse, then copies the item's Etag
 * onto ModelBase objects. Update follows this with property notifications, while
 * UpdateWithoutNotifcation stops after parsing.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public abstract class ParserBase
    {
        public abstract IServiceObject Create(SimpleSyndicationItem syndicationItem);

        /// <summary>
        /// Accepts any content unless a subclass narrows it.
        /// </summary>
        public virtual bool CanExecute(XElement content)
        {
            return true;
        }

        public void UpdateWithoutNotifcation(IServiceObject model, SimpleSyndicationItem syndicationItem)
        {
            Parse(model, syndicationItem);
        }

        protected abstract void InternalParse(IXmlInterpreter interpreter, IServiceObject model);

        public void NotifyProperties(IServiceObject model)
        {
            UpdateProperties(model);
        }

        protected abstract void UpdateProperties(IServiceObject model);

        public virtual XElement GetXmlTemplate() 
        {
            return null;
        }

        internal void Update(IServiceObject model, SimpleSyndicationItem syndicationItem)
        {
            Parse(model, syndicationItem);
            NotifyProperties(model);
        }

        protected virtual IXmlInterpreter CreateXmlInterpreter(XElement element)
        {
            // The base returns null, so a subclass that keeps the default Parse must override
            // this, or InternalParse receives null.
            return null;
        }

        protected virtual IXmlInterpreter Parse(IServiceObject serviceObject, SimpleSyndicationItem syndicationItem)
        {
            var xmlInterpreter = CreateXmlInterpreter(syndicationItem.Content);
            InternalParse(xmlInterpreter, serviceObject);
            if (serviceObject is ModelBase modelBase)
            {
                // The Etag is copied after InternalParse, so it is set only when parsing did not
                // throw.
                modelBase.Etag = syndicationItem.Etag;
            }
            return xmlInterpreter;
        }
    }
}
