/*
 * Contract for building an association link from an XML element, with an optional uaid defaulting
 * to null.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IAssociationLinkCreator
    {
        IAssociationLink Create(XElement link, string uaid = null);
    }
}
