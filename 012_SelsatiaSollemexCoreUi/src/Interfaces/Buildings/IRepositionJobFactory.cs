using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Factory to create wpf reposition jobs.
	/// </summary>
	public interface IRepositionJobFactory
	{
		/// <summary>
		/// Creates the specified newly wpf reposition job.
		/// </summary>
		/// <typeparam name="T">The type of the service object.</typeparam>
		/// <param name="dragDropOperation">Drag drop operation.</param>
		/// <param name="serializedServiceObject">The serialized service object.</param>
		/// <param name="associationOrChildCollectionName">Name of the association or child collection .</param>
		/// <param name="targetEntityOrAssociation">The target association or component.</param>
		/// <returns>Reposition job.</returns>
		IRepositionRequest Create<T>(DragDropOperations dragDropOperation, T serializedServiceObject, QualifiedName associationOrChildCollectionName, IIdObject targetEntityOrAssociation);
	}
}
