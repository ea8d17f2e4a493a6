/*
 * One end of an association, backed by an XElement, with editable Href, Cat, Uid and SortIndex
 * values.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    /// <summary>
    /// Entspricht den 2 assoc-end-Tags in einer Codefuehrung
    /// </summary>
    public interface IAssocEndEntry
    {
        XElement Content
        {
            get;
        }

        string Href
        {
            get;
            set;
        }

        string Cat
        {
            get;
            set;
        }

        string Uid
        {
            get;
            set;
        }

        string SortIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Fills this end from an XML entry and an entity type in one call. The sort index may be
        /// omitted.
        /// </summary>
        void Update(IXmlEntry entity, EntityType cat, string sortIndex = "");
    }
}
