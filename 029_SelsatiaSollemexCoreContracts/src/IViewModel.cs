/*
 * Notifying view model with an id and typed access to its model, limited to reference types.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IViewModel : INotifyPropertyChanged
	{
		IIdObject Id { get; }

		T GetModel<T>() where T : class;
	}
}
