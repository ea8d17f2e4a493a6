/*
 * Base for parsers that fill service objects from configuration XML or Atom entries. Each parse
 * loads the XML into the shared XmlInterpreter and then calls the subclass's InternalParse, which
 * reads from it, so the two steps must stay in that order. Update parses on the calling thread and
 * then hands UpdateProperties to Dispatch.Action at normal dispatcher priority. Common fields such
 * as creation time, modification time, author and ETag are filled here after the subclass has run.
 */
using System;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Windows.Threading;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Logger;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    public abstract class EntityParser
    {
        /// <summary>
        /// Configuration namespace for subclasses to use when building element names.
        /// </summary>
        protected static readonly XNamespace C = XmlNamespace.Configuration;
        protected IXmlInterpreter XmlInterpreter { get; private set; }

        protected EntityParser(IXmlInterpreter xmlInterpreter)
        {
            XmlInterpreter = xmlInterpreter;
        }

        protected abstract void InternalParse(IServiceObject model);
        protected abstract void UpdateProperties(IServiceObject model);

        /// <summary>
        /// By default returns no object; subclasses that build new models override it.
        /// </summary>
        public virtual IServiceObject Create(XElement xml)
        {
            return null;
        }

        public void Update(IServiceObject model, XElement content)
        {
            Parse(model, content);

            // No UpdateProperties call is queued for a null model, though Parse has already run
            // with it.
            if (model != null)
            {
                Action updateProperties = () => UpdateProperties(model);
                Dispatch.Action(updateProperties, DispatcherPriority.Normal);
            }
        }

        public void Update(IServiceObject model, SyndicationItem syndicationItem)
        {
            Parse(model, syndicationItem);

            if (model != null)
            {
                Action updateProperties = () => UpdateProperties(model);
                Dispatch.Action(updateProperties, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// By default accepts any XML.
        /// </summary>
        public virtual bool CanExecute(XElement xml)
        {

            return true;
        }

        protected void InitXmlInterpreter(SyndicationItem syndicationItem)
        {
            // The item's content must be XmlSyndicationContent, or the cast throws
            // InvalidCastException.
            var atomFeedXml = ((XmlSyndicationContent)syndicationItem.Content).ReadContent<XElement>();
            XmlInterpreter.XmlFile = atomFeedXml;
        }

        protected void Parse(IServiceObject serviceObject, XElement content)
        {
            XmlInterpreter.XmlFile = content;
            InternalParse(serviceObject);

            var entity = serviceObject as EntityModelBase;
            if (entity != null)
            {
                // For an EntityModelBase, Created and LastModified come from custom-typed values
                // and Author from the Author node; other models get only what InternalParse sets.
                entity.Created = XmlInterpreter.GetCustomTypeValue<DateTime>("Created");
                entity.LastModified = XmlInterpreter.GetCustomTypeValue<DateTime>("LastModified");
                entity.Author = XmlInterpreter.GetNodeValue(new[] { "Author" });
            }
        }

        protected void Parse(IServiceObject serviceObject, SyndicationItem syndicationItem)
        {
            InitXmlInterpreter(syndicationItem);

            InternalParse(serviceObject);

            // Only ModelBase objects get the item's ETag, and EntityModelBase objects also get the
            // entity fields.
            if (serviceObject is ModelBase)
            {
                ((ModelBase)serviceObject).Etag = syndicationItem.GetETag();

                var entity = serviceObject as EntityModelBase;

                if (entity != null)
                {
                    // First throws InvalidOperationException if the entry has no authors;
                    // LastModified takes the DateTime part of the offset value and drops the
                    // offset.
                    entity.Author = syndicationItem.Authors.First().Name;
                    entity.LastModified = syndicationItem.LastUpdatedTime.DateTime;
                    entity.Created = XmlInterpreter.GetCustomTypeValue<DateTime>("Created");

                    // An empty author name from the feed falls back to the Author node in the XML
                    // content.
                    if (string.IsNullOrEmpty(entity.Author))
                    {
                        entity.Author = XmlInterpreter.GetNodeValue(new[] { "Author" });
                    }
                }
            }
        }
    }
}
