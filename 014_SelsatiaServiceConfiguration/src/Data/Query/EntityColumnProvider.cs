using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query
{
	/// <summary>
	/// The columns of the entity table that queries select on.
	/// </summary>
	public class EntityColumnProvider : IColumnProvider
	{
		public IColumn Url { get; } = new Column("url");

		public IColumn CollectionUid { get; } = new Column("collectionuid");
	}
}
