using System;
using System.ServiceModel.Syndication;
using System.Text;
using System.Xml.Linq;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Syndication;

namespace Selsatia.Service.Configuration.Handler
{
    /// <summary>
    /// GET new/{type}: a new entity of the type from its template, as an Atom entry, or as plain
    /// XML for new/{type}.xml. An unknown type gives 404.
    /// </summary>
    public class TemplateFactoryHandler : IHandler
    {
        private readonly ITemplateProvider templateProvider;

        public TemplateFactoryHandler(ITemplateProvider templateProvider)
        {
            this.templateProvider = templateProvider ?? throw new ArgumentNullException(nameof(templateProvider));
        }

        public ExecutionContext ExecutionThread => ExecutionContext.MainThread;

        public IRequestParser Parser => null;

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            var type = httpRequest.Url.UriPart;
            var template = string.IsNullOrEmpty(type) ? null : templateProvider.Get(type);
            if (template == null)
            {
                return new HandlerResult($"No template for entity type '{type}'.", 404);
            }

            var content = XElement.Parse(template);
            IDataObject data;
            if (httpRequest.Url.Representation == Definitions.XmlResourceRepresenationExtension)
            {
                data = new XmlDataObject(Definitions.ContentTypeApplicationXml, Encoding.UTF8, content);
            }
            else
            {
                var item = new SyndicationItem { Id = "new:" + type, LastUpdatedTime = DateTimeOffset.UtcNow, Content = new XElementSyndicationContent(content, Definitions.ContentTypeApplicationXml) };
                item.Categories.Add(new SyndicationCategory(type));
                data = new Atom10EntryDataObject(item);
            }

            return new DataHandlerResult(data, HandlerResult.StatusOk);
        }

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }
    }
}
