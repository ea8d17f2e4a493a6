using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query
{
	/// <summary>
	/// A condition on one column and one value; the subclass tells how they compare.
	/// </summary>
	public abstract class ColumnValueBaseCondition : ICondition
	{
		protected ColumnValueBaseCondition(string column, string value)
		{
			ColumnName = column;
			Value = value;
		}

		public string ColumnName { get; private set; }

		public string Value { get; private set; }
	}
}
