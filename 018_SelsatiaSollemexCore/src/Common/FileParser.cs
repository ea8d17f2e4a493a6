/*
 * Turns feed entries of the file category into FileModel objects that keep only the entry's Id and
 * Etag, and serializes a FileModel's bytes as base64 text inside a CDATA node.
 */
namespace Selsatia.Sollemex.Core.Common
{
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Universal.Types;
  using System;
  using System.Xml.Linq;

  public class FileParser : ParserBase, IEntityParser
  {
    public EntityType Category => EntityType.File;

    public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
    {
      return new FileModel(syndicationItem.Id)
      {
        Etag = syndicationItem.Etag
      };
    }

    public XNode Serialize(IServiceObject model)
    {
      // Null comes back for anything that is not a FileModel, or for a FileModel with no Data, so
      // callers must handle a missing node.
      if (model is FileModel fileModel && fileModel.Data != null)
      {
        // InsertLineBreaks wraps the base64 text every 76 characters.
        return new XCData(Convert.ToBase64String(fileModel.Data, Base64FormattingOptions.InsertLineBreaks));
      }

      return null;
    }

    public XElement SerializeToAtom(IServiceObject model)
    {
      return null;
    }

    protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
    {
    }

    protected override void UpdateProperties(IServiceObject model)
    {
    }
  }
}
