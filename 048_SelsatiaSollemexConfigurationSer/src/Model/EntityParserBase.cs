/*
 * Provides the shared serializing and parsing steps for entity parsers built on ParserBase.
 * Serialization starts from a template fetched for the subclass's Category, then fills in the
 * entity id and, for entity models, the entity name. Parsing runs the base steps, then reads the
 * creation time, modification time, author and name from the interpreter's XML. UpdateProperties
 * raises change notifications for name, author and last-modified.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public abstract class EntityParserBase : ParserBase
  {
    private readonly ITemplateFetcher templateFetcher;

    protected EntityParserBase(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher templateFetcher)
      : base(xmlInterpreter)
    {
      this.templateFetcher = templateFetcher;
      // Category is abstract, so this calls the subclass override before the subclass constructor
      // body has run; an override must not depend on fields that constructor sets.
      xmlInterpreter.EntityType = this.Category;
    }

    protected EntityParserBase(IXmlInterpreter xmlInterpreter)
      : base(xmlInterpreter)
    {
    }

    protected abstract EntityType Category { get; }

    #region Implementation of IEntityParser

    public override XElement Serialize(IServiceObject model)
    {
      // The interpreter's XML is replaced with a fresh template first, so values left from an
      // earlier parse or serialize do not carry over into the output.
      this.InitXmlInterpreter();

      this.XmlInterpreter.SetNode(XmlConstants.EntityId, model.Id.Id);

      var entityModel = model as IEntityModel;
      if (entityModel != null)
      {
        this.XmlInterpreter.SetNode(XmlConstants.EntityName, entityModel.EntityName);
      }

      return this.XmlInterpreter.XmlFile;
    }

    protected virtual XElement GetXmlTemplate()
    {
      return this.templateFetcher.GetTemplate(this.Category, TemplateRepresentation.None);
    }

    #endregion

    protected override void Parse(IServiceObject serviceObject, SyndicationItem syndicationItem)
    {
      base.Parse(serviceObject, syndicationItem);

      var entityModel = serviceObject as EntityModelBase;
      if (entityModel != null)
      {
        entityModel.Created = this.XmlInterpreter.GetCustomTypeValue<DateTime>(XmlConstants.Created);
        entityModel.LastModified = this.XmlInterpreter.GetCustomTypeValue<DateTime>(XmlConstants.LastModified);

        // An author already set on the model is kept; the XML value is read only when the model's
        // author is null or empty.
        if (string.IsNullOrEmpty(entityModel.Author))
        {
          entityModel.Author = this.XmlInterpreter.GetNodeValue(XmlConstants.Author);
        }

        entityModel.EntityName = this.XmlInterpreter.GetNodeValue(XmlConstants.EntityName);
      }
    }

    protected override void UpdateProperties(IServiceObject model)
    {
      var observableServiceObject = model as IEntityModel;

      if (observableServiceObject != null)
      {
        observableServiceObject.NotifyProperty(() => observableServiceObject.EntityName);
        observableServiceObject.NotifyProperty(() => observableServiceObject.Author);

        observableServiceObject.NotifyProperty(() => observableServiceObject.LastModified);
      }
    }

    private void InitXmlInterpreter()
    {
      this.XmlInterpreter.XmlFile = this.GetXmlTemplate();
    }
  }
}
