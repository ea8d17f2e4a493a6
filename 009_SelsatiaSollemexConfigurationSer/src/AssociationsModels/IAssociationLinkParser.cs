/*
 * Declares a contract that reads an association link from an XML element and writes one back to
 * XML.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels
{
    using System.Xml.Linq;

    using Selsatia.Sollemex.Universal.Types;

    public interface IAssociationLinkParser
    {
        IAssociationLink Parse(XElement link);

        XElement Serialize(IAssociationLink associationLink);
    }
}
