/*
 * Weak event listener host with change notification, exposing a value taken after an association
 * changes; T is covariant.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Collections;


namespace Selsatia.Sollemex.Core.Contracts.AssociationModels
{
	public interface IAssociationObserver<out T> : IWeakEventListenerHost, INotifyPropertyChanged
	{
		T ValueAfterAssociationChanged { get; }
	}
}
