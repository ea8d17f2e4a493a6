namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines methods for datapoint lists which are editable.
	/// </summary>
	/// <seealso cref="Interfaces.DataPoints.IBigDataPointListViewModelBase" />
	/// <seealso cref="System.IDisposable" />
	/// <seealso cref="Universal.Interfaces.ViewModels.IListViewModel" />
	public interface IEditableDataPointListViewModelBase: IBigDataPointListViewModelBase
	{
		/// <summary>
		/// Command executed when deleting data points.
		/// </summary>
		void DeleteDataPointsCommandExecuted();

		/// <summary>
		/// Commands executed when copying datapoints into clipboard.
		/// </summary>
		void CopyDataPointsCommandExecuted();

		/// <summary>
		/// Commands enabled when pasting datapoints into device
		/// </summary>
		void PasteDataPointsCommandExecuted();

		/// <summary>
		/// Determines whether the items can be deleted.
		/// </summary>
		bool CanDeleteItems();

		/// <summary>
		/// Determines whether the items can be copied.
		/// </summary>
		bool CanCopyItems();

		/// <summary>
		/// Determines whether the items can be pasted.
		/// </summary>
		bool CanPasteItems();

		/// <summary>
		/// Determines whether the items can be created.
		/// </summary>
		bool CanCreateItems();

		/// <summary>
		/// Remove the dependancy on templates.
		/// </summary>
		void RemoveTemplates();
	}
}
