using System.Collections.Generic;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.WorkInProgress;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Interface for the viewmodel of closeDialog.
	/// </summary>
	public interface ICloseDialogViewModel
	{
		/// <summary>
		/// Gets the close obvobex command.
		/// </summary>
		ICommand CloseObvobexCommand { get; }

		/// <summary>
		/// Gets or sets the work in progress plugins.
		/// </summary>
		IEnumerable<IWorkInProgressPlugin> WorkInProgressPlugins { get; set; }

		/// <summary>
		/// Gets a value indicating whether the obvobex should be closed.
		/// </summary>
		bool ShouldCloseObvobex { get; }

		/// <summary>
		/// Gets the titel description.
		/// </summary>
		string TitelDescription { get; }

		/// <summary>
		/// Gets the confirm text.
		/// </summary>
		string ConfirmText { get; }

		/// <summary>
		/// Gets or sets a value indicating whether [only project dependency].
		/// </summary>
		bool OnlyProjectDependency { get; set; }
	}
}
