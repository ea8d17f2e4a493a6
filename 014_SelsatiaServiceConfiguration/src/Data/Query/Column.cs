using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query
{
	/// <summary>
	/// A table column by name.
	/// </summary>
	public class Column : IColumn
	{
		public Column(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
