/*
 * Turns an XML link element into an association link object. It parses the element, then picks
 * between two forms. If the parse finds link items, the result is the sorted form, built from the
 * whole parser. Otherwise the result only carries the parsed id and deletable flag.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLinkCreator : IAssociationLinkCreator
    {
        private readonly Func<IAssociationLinkParser> associationLinkParserCreator;

        public AssociationLinkCreator(
            Func<IAssociationLinkParser> associationLinkParserCreator)
        {
            this.associationLinkParserCreator =
                associationLinkParserCreator;
        }

        public IAssociationLink Create(XElement link,
            string uaid = null)
        {
            // A parser is requested from the injected factory on every call rather than kept as a
            // field.
            var associationLinkParser =
                this.associationLinkParserCreator();
            // Execute runs before LinkItems, Id or Deletable are read, since all three are taken
            // from this parser after parsing.
            associationLinkParser.Execute(link);

            // A non-empty LinkItems sequence selects AssociationLinkSorted. An empty one falls
            // back to a record holding only Id and Deletable.
            if (associationLinkParser.LinkItems.Any())
            {
                return new AssociationLinkSorted(associationLinkParser);
            }

            return new AssociationLinkInformation(
                associationLinkParser.Id,
                associationLinkParser.Deletable);
        }
    }
}
