/*
 * Parses syndication items into ServiceEntryPointModel objects. Create builds the model from the
 * item's id link and loads the item's XML into the interpreter, while the parse step reads
 * nothing. Serialize and UpdateProperties throw NotSupportedException, so Update with a non-null
 * model reaches a throwing UpdateProperties through the dispatched step.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public class ServiceEntryPointModelParser : ParserBase, IEntityParser
  {
    public ServiceEntryPointModelParser(XmlInterpreterFallbackDecorator xmlInterpreter)
      : base(xmlInterpreter)
    {
    }

    public override IServiceObject Create(SyndicationItem syndicationItem)
    {
      var idObject = syndicationItem.CreateIdObject();
      // Needs XML syndication content, since InitXmlInterpreter casts the content directly.
      this.InitXmlInterpreter(syndicationItem);

      return new ServiceEntryPointModel(idObject);
    }

    public override XElement Serialize(IServiceObject model)
    {
      throw new NotSupportedException();
    }

    protected override void InternalParse(IServiceObject model)
    {
    }

    protected override void UpdateProperties(IServiceObject model)
    {
      throw new NotSupportedException();
    }
  }
}
