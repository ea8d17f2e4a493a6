using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Defines properties for the pseudo building view model.
	/// </summary>
	public interface IPseudoBuildingViewModel : ITypedElementBase, ISupportSpecificEventing
	{
		/// <inheritdoc cref="ILocationViewModel.SmartIndex"/>
		ISmartIndex SmartIndex { get; }

		/// <inheritdoc cref="IModelViewModelBase.IdObject"/>
		IIdObject IdObject { get; }
	}
}
