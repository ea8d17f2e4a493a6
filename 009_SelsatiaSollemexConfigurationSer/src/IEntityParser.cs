using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    ///     Is able to parse one entityType.
    /// </summary>
    public interface IEntityParser
    {
        /// <summary>
        ///     Gets the category.
        /// </summary>
        /// <value>The category.</value>
        EntityType Category { get; }

        /// <summary>
        /// Several parsers may share one Category, so this says whether the given content belongs
        /// to this parser.
        /// </summary>
        bool CanExecute(XElement content);

        /// <summary>
        ///     Converts a XElement into a IServiceObject.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        IServiceObject Create(SimpleSyndicationItem syndicationItem);

        /// <summary>
        ///     Serializes the specified model into feed.
        /// </summary>
        /// <param name="model">The model.</param>
        XNode Serialize(IServiceObject model);

        /// <summary>
        /// Changes the model without raising events. NotifyProperties raises them afterwards, so
        /// listeners see the finished state.
        /// </summary>
        void UpdateWithoutNotifcation(IServiceObject serviceObject, SimpleSyndicationItem syndicationItem);

        void NotifyProperties(IServiceObject serviceObject);

        XElement GetXmlTemplate();

        /// <summary>
        /// Serialize returns a node for a feed, while SerializeToAtom returns a whole Atom element.
        /// </summary>
        XElement SerializeToAtom(IServiceObject model);
    }
}
