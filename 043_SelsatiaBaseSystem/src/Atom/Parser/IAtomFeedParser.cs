/*
 * Contract for producing the entries of a feed element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
    public interface IAtomFeedParser
	{
		IEnumerable<IAtomEntry> GetEntries(XElement document);
	}
}
