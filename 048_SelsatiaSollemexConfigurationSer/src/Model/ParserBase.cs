/*
 * Defines the common pipeline for entity parsers. Update loads the syndication item's XML content
 * into the shared XmlInterpreter and lets the subclass read model values in InternalParse. It then
 * copies the item's ETag onto ModelBase instances and hands UpdateProperties to Dispatch.Action at
 * normal dispatcher priority. Create, Serialize, InternalParse and UpdateProperties are left to
 * subclasses.
 */
using System;
using System.ServiceModel.Syndication;
using System.Windows.Threading;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public abstract class ParserBase : IEntityParser
  {
    protected ParserBase(IXmlInterpreter xmlInterpreter)
    {
      this.XmlInterpreter = xmlInterpreter;
    }

    public IXmlInterpreter XmlInterpreter { get; private set; }

    #region Implementation of IEntityParser

    public virtual bool CanExecute(SyndicationItem syndicationItem)
    {
      var content = syndicationItem.Content as XmlSyndicationContent;
      if (content != null)
      {
        var xml = content.ReadContent<XElement>();

        return this.CanExecute(xml);
      }

      // Items whose content is not XML syndication content, including items with no content, are
      // accepted.
      return true;
    }

    public abstract IServiceObject Create(SyndicationItem syndicationItem);

    public void Update(IServiceObject model, SyndicationItem syndicationItem)
    {
      // Parse runs even when model is null; only the notification step is skipped for a null
      // model.
      this.Parse(model, syndicationItem);

      if (model != null)
      {
        Dispatch.Action(
          () =>
          {
            this.UpdateProperties(model);
          }, DispatcherPriority.Normal, false);
      }
    }

    public abstract XElement Serialize(IServiceObject model);

    protected virtual bool CanExecute(XElement xml)
    {
      return true;
    }

    #endregion

    protected void InitXmlInterpreter(SyndicationItem syndicationItem)
    {
      // The direct cast requires XML syndication content; any other content type throws
      // InvalidCastException.
      var xmlContent = ((XmlSyndicationContent)syndicationItem.Content).ReadContent<XElement>();
      this.XmlInterpreter.XmlFile = xmlContent;
    }

    protected virtual void Parse(IServiceObject serviceObject, SyndicationItem syndicationItem)
    {
      this.InitXmlInterpreter(syndicationItem);
      this.InternalParse(serviceObject);

      if (serviceObject is ModelBase)
      {
        var entity = (ModelBase)serviceObject;
        if (entity != null)
        {
          entity.Etag = syndicationItem.GetETag();
        }
      }
    }

    protected abstract void InternalParse(IServiceObject model);

    protected abstract void UpdateProperties(IServiceObject model);
  }
}
