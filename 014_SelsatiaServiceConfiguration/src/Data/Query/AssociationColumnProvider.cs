using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query
{
	/// <summary>
	/// The columns of the association table that queries select on.
	/// </summary>
	public class AssociationColumnProvider : IColumnProvider
	{
		public IColumn Url { get; } = new Column("url");

		public IColumn AssociationUid { get; } = new Column("associationuid");
	}
}
