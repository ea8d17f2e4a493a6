/*
 * Contract exposing LinkItems, Id and Deletable, together with an Execute method that takes an XML
 * link element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IAssociationLinkParser
    {
        IList<IBidirectionalAssociationMember> LinkItems { get; }

        IIdObject Id { get; }

        bool Deletable { get; }

        void Execute(XElement link);
    }
}
