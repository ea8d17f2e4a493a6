namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Represents a template which follows the wizard way to create a structure
	/// </summary>
	public interface IBuildingWizardTemplate
	{
		/// <summary>
		/// The title of the template
		/// </summary>
		string Title { get; }

		/// <summary>
		/// The description of the template
		/// </summary>
		string Description  { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is checked.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is checked; otherwise, <c>false</c>.
		/// </value>
		bool IsChecked { get; set; }

		/// <summary>
		/// Triggers the execution of the creation of the structure
		/// </summary>
		void Execute();
	}
}
