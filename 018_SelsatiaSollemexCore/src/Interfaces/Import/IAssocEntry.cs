/*
 * An association entry backed by an XElement, with identifiers, a self URL and a Removable flag.
 * It exposes a Source end, a Target end and a sequence of Ends.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    /// <summary>
    /// Entspricht einem assoc-Tag in einer Codefuehrung
    /// </summary>
    public interface IAssocEntry : IEntry
    {
        XElement Content
        {
            get;
        }

        string Uaid
        {
            get;
            set;
        }

        string Uid
        {
            get;
            set;
        }

        string SelfUrl
        {
            get;
            set;
        }

        bool Removable
        {
            get;
            set;
        }

        IAssocEndEntry Source
        {
            get;
        }

        IAssocEndEntry Target
        {
            get;
        }

        IEnumerable<IAssocEndEntry> Ends
        {
            get;
        }

        /// <summary>
        /// Tests this association against a given id.
        /// </summary>
        bool IsAssociatedWith(string id);
    }
}
