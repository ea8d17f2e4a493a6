/*
 * One end of an association held as XML, with settable href, category, uid and sort index; Update
 * refills these from an IXmlEntry and an EntityType.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using Selsatia.Sollemex.Universal.Types;
    using System.Xml.Linq;

    public interface IAssocEndEntry
    {
        XElement Content { get; }

        string Href { get; set; }

        string Cat { get; set; }

        string Uid { get; set; }

        string SortIndex { get; set; }

        /// <summary>
        /// sortIndex is optional.
        /// </summary>
        void Update(IXmlEntry entity, EntityType cat, string sortIndex = "");
    }
}
