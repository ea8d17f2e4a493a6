/*
 * Holds a sequence of URI and flag pairs, set only through the constructor.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
	public class GenerationResult
	{
		public GenerationResult( IEnumerable<Tuple<Uri, bool>> urls )
		{
			Urls = urls;
		}

		public IEnumerable<Tuple<Uri, bool>> Urls { get; private set; }
	}
}
