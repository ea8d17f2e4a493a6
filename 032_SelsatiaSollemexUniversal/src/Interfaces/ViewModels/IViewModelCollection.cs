namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
	using Selsatia.Sollemex.Universal.Collections;
	using Selsatia.Sollemex.Universal.Interfaces.Helper;

	/// <summary>
	/// Interface to be implemented by collection ViewModel classes.
	/// </summary>
	public interface IViewModelCollection<TViewModel> : IObservableCollection<TViewModel>, ISynchronizedCollection<TViewModel> where TViewModel : IViewModel
	{
		/// <summary>
		/// Gets the <see cref="IViewModel"/> by the specified id.
		/// </summary>
		/// <value>
		/// The <see cref="IViewModel"/>.
		/// </value>
		/// <param name="id">The id.</param>
		/// <returns>The item with the requested ID (or null).</returns>
		TViewModel this[IIdObject id] { get; }
	}
}
