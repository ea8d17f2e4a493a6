/*
 * Yields one parsed entry for each Atom entry element directly under the feed element, handing
 * each to the injected entry parser.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
	public class AtomFeedParser : IAtomFeedParser
	{
		private static readonly XNamespace AtomNamespace = "http://www.w3.org/2005/Atom";
		private readonly IAtomEntryParser entryParser;

		public AtomFeedParser(IAtomEntryParser entryParser)
		{
			this.entryParser = entryParser;
		}

		/// <summary>
		/// Deferred: elements are read and parsed again each time the result is enumerated.
		/// </summary>
		public IEnumerable<IAtomEntry> GetEntries(XElement atomFeed)
		{
			var entries = atomFeed.Elements(AtomNamespace + "entry");

			foreach (var entry in entries)
			{
                yield return entryParser.Parse(entry);
			}
		}
	}
}
