/*
 * Base for items that holds a settable view model reference typed as plain object.
 */
namespace Selsatia.Sollemex.Universal.Items
{
	public class ItemBase
	{
		public object ViewModel { get; set; }
	}
}
