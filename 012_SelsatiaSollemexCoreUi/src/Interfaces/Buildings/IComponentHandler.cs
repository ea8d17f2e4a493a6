using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Encapsulation of component logic. Especially adding new components.
	/// </summary>
	public interface IComponentHandler
	{
		/// <summary>
		/// Automatically adds a new Component an its required dependencies.
		/// </summary>
		/// <param name="location">Location to add component to.</param>
		/// <param name="componentModel">Model of component to add.</param>
		/// <param name="correspondingSubDevice">The sub device, the component will later be connected to</param>
		/// <param name="predecessor">The predecessor. The new component will be added after this one.</param>
		/// <param name="successor">The successor. The new component will be added before this one and after the <paramref name="predecessor"/>.</param>
		/// <returns>An object of <see cref="IComponentHandlerResult"/></returns>
		IComponentHandlerResult Add(ILocationModel location, IPackageModelBase componentModel, ISubDeviceModel correspondingSubDevice, ISmartIndex predecessor, ISmartIndex successor);
	}
}
