/*
 * Passes column and value unchanged to the base condition; only the type itself distinguishes it.
 */
namespace Selsatia.Service.Configuration.Data.Query
{
	public class NotEqualCondition : ColumnValueBaseCondition
	{
		public NotEqualCondition(string column, string value)
			: base(column, value)
		{
		}
	}
}
