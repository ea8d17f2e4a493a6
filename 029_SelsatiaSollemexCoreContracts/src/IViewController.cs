using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using System;
using System.Threading.Tasks;
using Autofac.Core;

namespace Selsatia.Sollemex.Core.Contracts
{
	/// <summary>
	/// Enum to separate between failure and unauthorized when an open project failed.
	/// It can be further extended when more authorization constraints must be considered.
	/// </summary>
	public enum ProjectOpenResult
	{
		/// <summary>
		/// The open attempt completed and the project can be used.
		/// </summary>
		Success,
		/// <summary>
		/// A general failure, kept apart from Unauthorized so callers can react to a missing
		/// permission differently from other errors.
		/// </summary>
		Failed,
		/// <summary>
		/// The open was refused on authorization grounds. Any new authorization constraint should
		/// get its own member here rather than reuse Failed.
		/// </summary>
		Unauthorized
	}

	/// <summary>
	/// Central entry point for showing, activating and closing the tool's windows and dialogs. It
	/// raises property change notifications so bound views can follow state such as
	/// IsCommissioningWindowOpen.
	/// </summary>
	public interface IViewController : INotifyPropertyChanged
	{
		/// <summary>
		/// Settable, so whoever opens or closes the commissioning window must keep this flag in
		/// step. Bindings depend on the change notification it raises.
		/// </summary>
		bool IsCommissioningWindowOpen { get; set; }

		/// <summary>
		/// Shows or activates the start page view.
		/// </summary>
		void ShowStartScreen();
		/// <summary>
		/// Shows or activates the about box view.
		/// </summary>
		void ShowAboutBox();
		/// <summary>
		/// Shows or activates the test control view.
		/// </summary>
		void ShowTestControls();
		/// <summary>
		/// Shows the language restart dialog view
		/// </summary>
		void ShowLanguageRestartDialog();

		/// <summary>
		/// Shows a dialog with the specified title, header and content. The footer is optional and becomes the content if set.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="header"></param>
		/// <param name="content"></param>
		/// <param name="footer"></param>
		void ShowGenericRestartDialog(string title, string header, string content, string footer = null);
		/// <summary>
		/// Shows or activates the undo history view.
		/// </summary>
		void ShowUndoHistory();
		/// <summary>
		/// Shows the message service view.
		/// </summary>
		void ShowMessageService();

		/// <summary>
		/// Shows the available updates view. It sits beside OpenAvailableUpdates, which opens the
		/// same dialog as a popup window, so check which one a caller expects before merging them.
		/// </summary>
		void ShowAvailableUpdates();
		/// <summary>
		/// Closes the created new project window, if opened.
		/// </summary>
		void CloseCreateNewProjectWindow();
		/// <summary>
		/// Closes the select project type window, if opened.
		/// </summary>
		void CloseSelectProjectTypeWindow();
		/// <summary>
		/// Shows the create new project window for the specific <see cref="projectType"/>.
		/// </summary>
		/// <param name="projectType"></param>
		void ShowCreateNewProject(ProjectType projectType);
		/// <summary>
		/// Shows the select project type window.
		/// </summary>
		void ShowSelectProjectType();
		/// <summary>
		/// Shows or activates the settings view.
		/// </summary>
		void ShowSettings();
		/// <summary>
		/// Shows the scan visualization or activates it if it is already opened.
		/// </summary>
		void ShowScanView(IScanRequest scanRequest, IServiceObject deviceOrComponent);

		/// <summary>
		/// Shows or activates the firmware update view.
		/// </summary>
		void ShowFirmwareUpdate(string uid = null, string packageId = null);

		/// <summary>
		/// Closes the firmware update view.
		/// </summary>
		void CloseFirmwareUpdate();

		/// <summary>
		/// Shows the log files view.
		/// </summary>
		void ShowLogFiles();

		/// <summary>
		/// Closes the building wizard, if opened.
		/// </summary>
		void CloseBuildingWizard();

		/// <summary>
		/// Closes the settings view if opened.
		/// </summary>
		void CloseSettings();
		/// <summary>
		/// Shows a modality dialog window with the content provided.
		/// </summary>
		/// <param name="content"></param>
		/// <param name="headerText"></param>
		void ShowDefaultCancelDialog(object content, string headerText);
		/// <summary>
		/// Closes the modality dialog window, if provided.
		/// </summary>
		void CloseDefaultCancelDialog();

		/// <summary>
		/// Shows a specific dialog. Simple usage: ViewController.ShowDialog("AnalyzeProject");
		/// </summary>
		/// <param name="dialogName"></param>
		/// <param name="parameters">Optional parameters to register to the dialog context.</param>
		void ShowDialog(string dialogName, params Autofac.Core.Parameter[] parameters);

		/// <summary>
		/// Opens an popup window with the Commissioning dialog
		/// </summary>
		void OpenCommissioningPopup();

		/// <summary>
		/// Opens an popup window with the AvailableUpdates dialog
		/// </summary>
		void OpenAvailableUpdates();

		/// <summary>
		/// Shows the dialog for project imports
		/// </summary>
		/// <returns></returns>
		Task ShowImportProject();

		/// <summary>
		/// Shows the firmware missing dialog.
		/// </summary>
		/// <param name="deviceVersion"></param>
		void ShowFirmwareMissingDialog(string deviceVersion);
		/// <summary>
		/// Shows the firmware missmatch dialog.
		/// </summary>
		/// <param name="macAddress"></param>
		/// <param name="deviceVersion"></param>
		/// <param name="templateVersion"></param>
		void ShowFirmwareMismatchDialog(string macAddress, string deviceVersion, string templateVersion);

		/// <summary>
		/// Shows the firmware missmatch dialog on template level.
		/// </summary>
		/// <param name="templateName"></param>
		/// <param name="templateVersion"></param>
		void ShowFirmwareMismatchDialog(string templateName, string templateVersion);

		/// <summary>
		/// Shows the firmware not supported dialog on template level.
		/// </summary>
		/// <param name="templateName"></param>
		/// <param name="templateVersion"></param>
		void ShowFirmwareNotSupportedDialog(string templateName, string templateVersion);
		/// <summary>
		/// Shows the configuration not supported dialog on template level.
		/// </summary>
		/// <param name="templateName"></param>
		/// <param name="templateVersion"></param>
		/// <param name="minObvobexVersion"></param>
		void ShowConfigurationNotSupportedDialog(string templateName, string templateVersion, string minObvobexVersion);

		/// <summary>
		/// Shows the feature toggle view.
		/// </summary>
		void ShowFeatureToggle();
		/// <summary>
		/// Closes the feature toggle view, if provided.
		/// </summary>
		void CloseFeatureToggle();

		/// <summary>
		/// Shows the big datapoint view.
		/// </summary>
		void ShowBigDatapointView();

		/// <summary>
		/// Shows the component connection view.
		/// </summary>
		void ShowComponentConnectionView();

		/// <summary>
		/// Shows the slot parameter window.
		/// </summary>
		void ShowSlotParameterWindow();
		
		/// <summary>
		/// Shows the firmware available updates window.
		/// </summary>
		void ShowFirmwareAvailableUpdatesWindow();

		/// <summary>
		/// Shows a WIP Dialog when a commissioning process is running, asking if the user wants to close the current project.
		/// </summary>
		bool ShowWorkInProgressDialogForCloseProject();

		/// <summary>
		/// Shows a WIP Dialog when a commissioning process is running, asking if the user wants to close OBVOBEX.
		/// </summary>
		bool ShowWorkInProgressDialogForCloseObvobex();
		
		/// <summary>
		/// Executes the given <paramref name="action"/> and shows an "Ignore error"-Dialog, if a <paramref name="hasError"/> is specified and the result matches.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="action"></param>
		/// <param name="title"></param>
		/// <param name="hasError"></param>
		/// <param name="getContent"></param>
		Task ExecuteWithIgnoreErrorDialog<T>(Func<bool, Task<T>> action, Func<T, string> title, Predicate<T> hasError, Func<T, string> getContent);
		/// <summary>
		/// Shows a <see cref="Window"/> as dialog.
		/// </summary>
		bool? ShowDialog(Window dialog);
		/// <summary>
		/// Shows the editor for the configuration time estimate.
		/// </summary>
		void ShowEditConfigurationTimeEstimate();
		/// <summary>
		/// Shows the extended history view, which is a separate member from ShowUndoHistory.
		/// </summary>
		void ShowExtendedHistory();

		/// <summary>
		/// Shows any <see cref="Window"/>.
		/// </summary>
		/// <param name="view"></param>
		bool? ShowWindow(Window view);
		/// <summary>
		/// Shows the quick navigation view.
		/// </summary>
		void ShowQuickNavigation();
	}
}
