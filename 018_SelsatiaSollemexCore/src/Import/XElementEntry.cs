/*
 * Gives import entries helpers for string attributes on XML elements. Reading returns an empty
 * string when the node or the attribute is absent. Writing changes only an attribute that already
 * exists; otherwise it logs an error and never adds the attribute.
 */
using System;
using System.Xml.Linq;
using log4net;

namespace Selsatia.Sollemex.Core.Import
{
	using Selsatia.Sollemex.Core.Contracts.Commissioning;
	using Selsatia.Sollemex.Universal.Logging;

	public abstract class XElementEntry : Entry
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger("XElementEntry");

		protected XElementEntry(string fileName, string collection, Lazy<IKeyFactory> keyFactory)
			: base(fileName, collection, keyFactory)
		{
		}

		protected string GetNodeAttribute(XElement node, string attribute)
		{
			return node?.Attribute(attribute)?.Value ?? string.Empty;
		}

		protected void SetNodeAttribute(XElement node, string attribute, string value)
		{
			// Unlike the reader, this needs a non-null node.
			if (node.Attribute(attribute) != null)
			{
				node.Attribute(attribute).SetValue(value);
			}
			else
			{
				Log.Error($"{node} does not contain the attribute {attribute}.");
			}
		}
	}
}
