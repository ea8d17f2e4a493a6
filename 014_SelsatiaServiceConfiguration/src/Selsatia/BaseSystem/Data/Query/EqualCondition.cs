/*
 * Equality condition that passes its column and value unchanged to ColumnValueBaseCondition.
 */
using Selsatia.Service.Configuration.Data.Query;

namespace Selsatia.BaseSystem.Data.Query {
	public class EqualCondition : ColumnValueBaseCondition {
		public EqualCondition(string column, string value) : base(column, value) { }
	}
}
