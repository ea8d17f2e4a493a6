using System;
using System.Collections.Generic;
using Selsatia.BaseSystem.Data.Query;
using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query
{
	/// <summary>
	/// Collects conditions: Where picks the column, the next call adds its condition. All
	/// conditions must hold.
	/// </summary>
	public class QueryBuilder<TColumnProvider> : IQueryBuilder<TColumnProvider> where TColumnProvider : IColumnProvider
	{
		private readonly TColumnProvider columnProvider;
		private readonly List<ICondition> conditions = new List<ICondition>();
		private IColumn column;

		public QueryBuilder(TColumnProvider columnProvider)
		{
			this.columnProvider = columnProvider;
		}

		public IQueryBuilder<TColumnProvider> Where(Func<TColumnProvider, IColumn> keySelector)
		{
			column = keySelector(columnProvider);
			return this;
		}

		public IQueryBuilder<TColumnProvider> Equals(string value)
		{
			conditions.Add(new EqualCondition(column.Name, value));
			return this;
		}

		public IQueryBuilder<TColumnProvider> NotEquals(string value)
		{
			conditions.Add(new NotEqualCondition(column.Name, value));
			return this;
		}

		public IQueryBuilder<TColumnProvider> StartsWith(string value)
		{
			conditions.Add(new StartsWithCondition(column.Name, value));
			return this;
		}

		public IQueryBuilder<TColumnProvider> StartsWith(Uri value)
		{
			return StartsWith(value.ToString());
		}

		public IQuery Build()
		{
			return new Query(new List<ICondition>(conditions));
		}

		private class Query : IQuery
		{
			public Query(IEnumerable<ICondition> where)
			{
				Where = where;
			}

			public IEnumerable<ICondition> Where { get; private set; }
		}
	}
}
