/*
 * Contract for a parser of syndication items that tests applicability, creates or updates models,
 * and serializes a model to XML.
 */
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    public interface IEntityParser
    {
        IXmlInterpreter XmlInterpreter { get; }

        bool CanExecute(SyndicationItem syndicationItem);

        IServiceObject Create(SyndicationItem syndicationItem);

        XElement Serialize(IServiceObject model);

        void Update(IServiceObject model, SyndicationItem syndicationItem);
    }
}
