namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
	using System.ComponentModel;

	/// <summary>
	/// Interface to be implemented by all ViewModel classes.
	/// </summary>
	public interface IViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the id of the related data object.
		/// </summary>
		IIdObject Id { get; }
	}
}
