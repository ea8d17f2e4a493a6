namespace Selsatia.Sollemex.Universal.Interfaces
{
	using System;
	using System.ComponentModel;
	using System.Linq.Expressions;

	/// <summary>
	/// This interface is implemented by objects, that represent a single data item in the business logic.
	/// </summary>
	public interface IObservableServiceObject : IServiceObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Notifies the property.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <remarks>
		/// Notify is used to forward the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
		/// </remarks>
		void NotifyProperty(Expression<Func<object>> property);
	}
}
