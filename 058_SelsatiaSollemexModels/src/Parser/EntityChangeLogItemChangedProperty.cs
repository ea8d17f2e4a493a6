/*
 * Records one changed property by name, with its old and new value.
 */
namespace Selsatia.Sollemex.Models.Parser
{
	public class EntityChangeLogItemChangedProperty
	{
		public string PropertyName { get; set; }
		public string OldValue { get; set; }
		public string NewValue { get; set; }
	}
}
