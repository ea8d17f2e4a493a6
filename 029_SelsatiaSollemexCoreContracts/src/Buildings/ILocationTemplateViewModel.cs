namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	/// <summary>
	/// Location template item for the tile picker.
	/// </summary>
	public interface ILocationTemplateViewModel : ITypedElementBase
	{
		string IconId { get; }
		string Name { get; }
		string LogicalName { get; }

		/// <summary>
		/// Sorts the <see cref="ILocationTemplateViewModel"/> and their <see cref="LogicalName"/> alphabetically. 
		/// </summary>
		int SortGroup { get; }
	}
}
