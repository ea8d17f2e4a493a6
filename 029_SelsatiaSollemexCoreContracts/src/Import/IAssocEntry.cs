namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// An import entry describing an association as XML: its uaid and uid, self URL and removable
    /// flag, plus Source, Target and an Ends sequence of IAssocEndEntry.
    /// </summary>
    public interface IAssocEntry : IEntry
    {
        XElement Content { get; }

        string Uaid { get; set; }

        string Uid { get; set; }

        string SelfUrl { get; set; }

        bool Removable { get; set; }

        IAssocEndEntry Source { get; }

        IAssocEndEntry Target { get;  }

        IEnumerable<IAssocEndEntry> Ends { get; }

        /// <summary>
        /// Takes an entity id string.
        /// </summary>
        bool IsAssociatedWith(string id);

        /// <summary>
        /// The parameter is named channel but accepts any EntityType.
        /// </summary>
        IAssocEndEntry GetEnd(Universal.Types.EntityType channel);
    }
}
