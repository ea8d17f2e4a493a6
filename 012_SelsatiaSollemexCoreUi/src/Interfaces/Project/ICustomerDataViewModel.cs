using System.Collections.Generic;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Project
{
	/// <summary>
	/// Interface for the customer info viewmodel.
	/// </summary>
	public interface ICustomerDataViewModel
	{
		/// <summary>
		/// Gets the save model command.
		/// </summary>
		ICommand SaveModel { get; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		IAddressModel Model { get; }

		/// <summary>
		/// Gets or sets the selected title.
		/// </summary>
		string SelectedTitle { get; set; }

		/// <summary>
		/// Gets the translated titles.
		/// </summary>
		IDictionary<string, string> TranslatedTitles { get; }

		/// <summary>
		/// Gets the title.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets or sets the selected country.
		/// </summary>
		string SelectedCountry { get; set; }

		/// <summary>
		/// Gets the translated countries.
		/// </summary>
		IDictionary<string, string> TranslatedCountries { get; }
	}
}
