/*
 * Reads the schema version from a 0.xml stream: the first KNX element's xmlns is split on '/', and
 * its last segment is returned, so "a/b/20" gives "20".
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
	internal class KnxProjSchemaVersionRetriever : IKnxProjSchemaVersionRetriever
	{
		public string Get(Stream zeroXml, string filePath)
		{
			using (XmlReader entryXmlReader = XmlReader.Create(zeroXml))
			{
				while (entryXmlReader.Read())
				{
					if (entryXmlReader.NodeType == XmlNodeType.Element &&
					    entryXmlReader.LocalName == "KNX")
					{
						var xmlns = entryXmlReader.GetAttribute("xmlns");
						if (xmlns == null)
 						{
                            break;
						}

						return xmlns.Split('/').LastOrDefault();
					}
				}
			}
			// Returns a non-empty message instead of null, so callers see a string that does not
			// parse as a number.
			return $"schema version not found in 0.xml of {filePath}";
		}
	}
}
