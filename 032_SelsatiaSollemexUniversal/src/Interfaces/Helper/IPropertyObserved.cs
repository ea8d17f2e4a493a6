namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
	using System.ComponentModel;

	using Selsatia.Sollemex.Universal.Helper;

	/// <summary>
    /// Interface to property observed.
    /// </summary>
    /// <typeparam name="T">Type of the object</typeparam>
    public interface IPropertyObserved<T> where T : class, INotifyPropertyChanged
    {
        /// <summary>
        /// Adds the property observer.
        /// </summary>
        /// <param name="propertyObserverMethod">The property observer method.</param>
        void AddPropertyObserver(System.Func<INotifyPropertyChanged, PropertyObserver<T>> propertyObserverMethod);
    }
}
