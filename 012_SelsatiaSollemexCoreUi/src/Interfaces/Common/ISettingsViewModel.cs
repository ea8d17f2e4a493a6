using System.Collections.ObjectModel;

using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Common
{
	/// <summary>
	/// Interface for the settingsview model.
	/// </summary>
	public interface ISettingsViewModel
	{
		/// <summary>
		/// Gets the service uris.
		/// </summary>
		ObservableCollection<string> ServiceUris { get; }

		/// <summary>
		/// Gets or sets the service URI.
		/// </summary>
		/// <value>The service URI.</value>
		string ServiceUri { get; set; }

		/// <summary>
		/// Gets the setting for datapoint display.
		/// </summary>
		DataPointDisplayStyleEnum DataPointDisplayStyle { get; }

		/// <summary>
		/// Gets or sets the service URI.
		/// </summary>
		/// <value>The service URI.</value>
		string NewServiceUrl { get; set; }

		/// <summary>
		/// Gets or sets the current language.
		/// </summary>
		/// <value>The current language.</value>
		int CurrentLanguageIndex { get; set; }

		/// <summary>
		/// Gets the languages.
		/// </summary>
		ObservableCollection<string> Languages { get; }

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		string UserName { get; set; }
	}
}
