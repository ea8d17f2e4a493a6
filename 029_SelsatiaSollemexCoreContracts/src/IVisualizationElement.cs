/*
 * Combo box list item that carries an integer icon id and display text.
 */
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IVisualizationElement : IComboBoxListItem
	{
		int IconId { get; }
		string Text { get; }
	}
}
