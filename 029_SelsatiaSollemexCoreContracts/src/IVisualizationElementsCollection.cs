/*
 * Collection of visualization elements with integer indexing and text lookup by a function icon id
 * string.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IVisualizationElementsCollection
	{
		ICollection<IVisualizationElement> Items { get; }

		IVisualizationElement this[int index] { get; }

		string GetTextBy(string functionIconId);
	}
}
