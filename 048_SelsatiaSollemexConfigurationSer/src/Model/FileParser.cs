/*
 * Converts syndication items into FileModel objects and back. Create builds the model from the
 * item's id link and ETag. Serialize wraps the file bytes as Base64 text in a CDATA section inside
 * the Atom content element of a template element. Parsing and property updates do nothing for
 * files.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public class FileParser : ParserBase
  {
    #region Constructors and Destructors

    public FileParser(IXmlInterpreter interpreter)
      : base(interpreter)
    {
    }

    #endregion

    #region Public Methods and Operators

    public override IServiceObject Create(SyndicationItem syndicationItem)
    {
      return new FileModel(syndicationItem.CreateIdObject())
      {
        Etag = syndicationItem.GetETag()
      };
    }

    public override XElement Serialize(IServiceObject model)
    {
      var filemodel = model as FileModel;

      if (filemodel != null && filemodel.Data != null)
      {
        // InsertLineBreaks breaks the Base64 text into lines of 76 characters.
        var dataNode = new XCData(Convert.ToBase64String(filemodel.Data, Base64FormattingOptions.InsertLineBreaks));
        return new XElement("template", new XElement(XmlNamespace.Atom + "content", dataNode));
      }

      // A model that is not a FileModel, or one without data, yields null rather than an element.
      return null;
    }

    #endregion

    #region Methods

    protected override void InternalParse(IServiceObject serviceObject)
    {
    }

    protected override void UpdateProperties(IServiceObject model)
    {
    }

    #endregion
  }
}
