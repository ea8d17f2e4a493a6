using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs
{
	/// <summary>
	/// Interface for the firmwareIssue dialog viewmodel
	/// </summary>
	public interface IFirmwareIssueDialogViewModel : IDialogBase
	{
		/// <summary>
		/// Sets the firmware missing context.
		/// </summary>
		/// <param name="deviceVersion">The device version.</param>
		void SetFirmwareMissingContext(string deviceVersion);

		/// <summary>
		/// Sets the firmware not supported context.
		/// </summary>
		/// <param name="templateName">Name of the template used.</param>
		/// <param name="templateVersion">The template version.</param>
		void SetFirmwareNotSupportedContext(string templateName, string templateVersion);

		/// <summary>
		/// Sets the firmware outdated context.
		/// </summary>
		/// <param name="macAddress">The mac address.</param>
		/// <param name="deviceVersion">The device version.</param>
		/// <param name="templateVersion">The template version.</param>
		void SetFirmwareOutdatedContext(string macAddress, string deviceVersion, string templateVersion);

		/// <summary>
		/// Sets the firmware outdated context without mac address.
		/// </summary>
		/// <param name="templateName">Name of the template used.</param>
		/// <param name="templateVersion">The template version.</param>
		void SetFirmwareOutdatedContext(string templateName, string templateVersion);

		/// <summary>
		/// Sets the Application outdated context without mac address.
		/// </summary>
		/// <param name="templateName">Name of the template used.</param>
		/// <param name="templateVersion">The template version.</param>
		/// <param name="minObvobexVersion">The minimum OBVOBEX version.</param>
		void SetApplicationOutdatedContext(string templateName, string templateVersion, string minObvobexVersion);
	}
}
