namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Interface for the ViewModel of the generic restart dialog
	/// </summary>
	public interface IGenericRestartDialogViewModel
	{
		/// <summary>
		/// Gets the title.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets the header.
		/// </summary>
		string Header { get; }

		/// <summary>
		/// Gets the content.
		/// </summary>
		string Content { get; }

		/// <summary>
		/// Gets the footer.
		/// </summary>
		string Footer { get; }
	}
}
