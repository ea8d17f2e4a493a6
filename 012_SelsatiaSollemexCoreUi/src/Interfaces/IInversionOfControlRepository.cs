using System.Windows;
using System.Windows.Controls;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
	/// <summary>
	/// Defines methods to decouple viewmodels from their view
	/// </summary>
	public interface IInversionOfControlRepository
	{
		/// <summary>
		/// Gets the create new project window.
		/// </summary>
		/// <returns>A window or window derived class.</returns>
		Window GetCreateNewProjectWindow();

		/// <summary>
		/// Gets the select project type window.
		/// </summary>
		/// <returns>A window or window derived class.</returns>
		Window GetSelectProjectTypeWindow();

		/// <summary>
		/// Gets the undo popup control.
		/// </summary>
		/// <returns>A UserControl.</returns>
		UserControl GetUndoPopUpControl();

		/// <summary>
		/// Gets the message service popup control.
		/// </summary>
		/// <returns>A usercontrol.</returns>
		UserControl GetMessageServicePopUpControl();

		/// <summary>
		/// Gets the show available updates usercontrol.
		/// </summary>
		/// <returns>A UserControl.</returns>
		UserControl GetShowAvailableUpdatesControl();

		/// <summary>
		/// Gets the about box window.
		/// </summary>
		/// <returns>A DialogBox.</returns>
		Window GetAboutBoxWindow();

		/// <summary>
		/// Gets the show language restart dialog window.
		/// </summary>
		/// <returns>A DialogBox.</returns>
		Window GetShowLanguageRestartDialog();

		/// <summary>
		/// Gets the show generic restart dialog window.
		/// </summary>
		/// <param name="title">The title of the warning dialog.</param>
		/// <param name="header">The header of the warning dialog.</param>
		/// <param name="content">The content of the warning dialog.</param>
		/// <param name="footer">The footer of the warning dialog.</param>
		/// <returns>A DialogBox.</returns>
		Window GetShowGenericRestartDialog(string title, string header, string content, string footer = null);

		/// <summary>
		/// Gets the test controls window.
		/// </summary>
		/// <returns>The test controls window.</returns>
		Window GetTestControlsWindow();

		/// <summary>
		/// Gets the settings view model window.
		/// </summary>
		/// <returns>The settings window.</returns>
		Window GetSettingsViewModel();

		/// <summary>
		/// Gets the scan certificate dialog.
		/// </summary>
		/// <param name="scanRequest">The configurator scan request.</param>
		/// <param name="deviceOrComponent">The device or component which triggered the scan.</param>
		/// <returns>Certificate scan dialog.</returns>
		Window GetScanCertificateDialog(IScanRequest scanRequest, IServiceObject deviceOrComponent);

		/// <summary>
		/// Gets the firmware update window.
		/// </summary>
		/// <returns>Firmware update window.</returns>
		Window GetFirmwareUpdate();

		/// <summary>
		/// Gets the logfiles dialog window.
		/// </summary>
		/// <returns>Logfiles dialog window.</returns>
		Window GetLogfilesDialog();

		/// <summary>
		/// Gets the default cancel dialog.
		/// </summary>
		/// <returns>The default cancel dialog.</returns>
		Window GetDefaultCancelDialog();

		/// <summary>
		/// Gets the commissioning popup control.
		/// </summary>
		/// <returns>Commissioning popup control.</returns>
		UserControl GetCommissioningPopup();

		/// <summary>
		/// Gets the feature toggles window.
		/// </summary>
		/// <returns>Resulting value.</returns>
		Window GetFeatureTogglesWindow();

		/// <summary>
		/// Gets the modifications not saved dialog.
		/// </summary>
		/// <returns>The modifications not saved dialog.</returns>
		Window GetWorkInProgressDialog(WorkInProgressCommandRequestEnum hideCloseObvobexProgressHandler);

		/// <summary>
		/// Gets the calculation settings window.
		/// </summary>
		/// <returns>Resulting value.</returns>
		Window GetEditConfigurationEstimationSettingsWindow();

		/// <summary>
		///  Gets the Quick Navigation popup.
		/// </summary>
		/// <returns>Resulting value.</returns>
		UserControl GetQuickNavigationPopUpControl();
	}
}
