/*
 * Looks up tile sort indexes in an XML tile-view definition resource. The resource is parsed on
 * first use, and its OpenedProjectContainer element is kept for every later call.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.NotTranslatedResources;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class TileviewDefinition : ITileviewDefinition
	{
		private static readonly Lazy<XElement> Root = new Lazy<XElement>(() =>
			XDocument.Parse(NotTranslatedResources.Resources.TileviewDefinition).Root.Element("OpenedProjectContainer"));

		/// <summary>
		/// Without parentTile, finds the first top-level Tile whose Type attribute equals tileType.
		/// With parentTile, it first finds that parent among the top-level tiles and then searches
		/// the parent's SubTiles. An unmatched tileType keeps result at "0", so GetSortindex("X")
		/// with no X tile returns 0.
		/// </summary>
		public static int GetSortindex(string tileType, string parentTile = "")
		{
			var result = "0";
			if (string.IsNullOrEmpty(parentTile))
			{
				var element = Root.Value.Elements()
					.Where(e => e.Name.LocalName.Equals("Tile"))
					.FirstOrDefault(e => e.Attribute("Type").Value.Equals(tileType));

				if (element != null)
				{
					result = element.Element("Sortindex").Value;
				}
			}
			else
			{
				var element = Root.Value.Elements()
					.Where(e => e.Name.LocalName.Equals("Tile"))
					.FirstOrDefault(e => e.Attribute("Type").Value.Equals(parentTile))
					.Element("SubTiles").Elements()
					.Where(e => e.Name.LocalName.Equals("Tile"))
					.FirstOrDefault(e => e.Attribute("Type").Value.Equals(tileType));

				if (element != null)
				{
					result = element.Element("Sortindex").Value;
				}
			}

			// Sortindex text goes through Convert.ToInt16, so it must be an integer in the short
			// range, and the value is widened to int on return.
			return Convert.ToInt16(result);
		}

		/// <summary>
		/// Instance form of GetSortindex, so callers can reach it through ITileviewDefinition.
		/// </summary>
		public int GetSortIndex(string tileType, string parentTile = "")
		{
			return GetSortindex(tileType, parentTile);
		}
	}
}
