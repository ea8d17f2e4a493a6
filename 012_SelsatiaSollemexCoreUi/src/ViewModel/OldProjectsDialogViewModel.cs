/*
 * Decides in the background whether to show a dialog about old projects, and shows it on request.
 * The constructor points the service connector at the host manager URI and creates a task without
 * starting it. Start, called as an Autofac IStartable, launches that task, and ShowIfNecessary
 * awaits it, so Start must run first or the await never completes. The task yields false when the
 * user opted out through the persisted setting or when the service answer is missing or invalid.
 * ShowAgainChanged writes the checkbox state under that same setting key.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    /// View model to inform the user when old projects exist.
    /// </summary>
    public class OldProjectsDialogViewModel : DialogViewModelBase<string>, IOldProjectsDialogViewModel, IStartable
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(OldProjectsDialogViewModel));
        public const string DoNotShowOldProjectsDialogSetting = "DoNotShowOldProjectsDialog";
        public const string GetAnyOldProjectsUrl = "/operations/GetAnyOldProjects";

        private readonly IDialogService dialogService;
        private readonly IServiceConnector serviceConnector;
        private readonly IViewSettingsRepository viewSettingsRepository;
        /// <summary>
        /// A cold task whose result is computed once, so every later await of it reuses that first
        /// answer.
        /// </summary>
        private readonly Task<bool> showDialog;

        /// <summary>
        /// Initializes a new instance of the <see cref="OldProjectsDialogViewModel"/> class.
        /// </summary>
        public OldProjectsDialogViewModel(IDialogService dialogService, IServiceConnector serviceConnector, IViewSettingsRepository viewSettingsRepository)
        {
            this.dialogService = dialogService;
            ViewName = "OldProjectsDialog";
            this.serviceConnector = serviceConnector;
            this.viewSettingsRepository = viewSettingsRepository;

            // Sets BaseUri on the injected connector instance itself, before the background task
            // issues its read.
            this.serviceConnector.BaseUri = new Uri(Universal.Properties.Settings.Default.HostManagerServiceUri, UriKind.Absolute);
            this.showDialog = new Task<bool>(this.EvaluateShowDialog);

            CloseCommand = new RelayCommand(_ => Close("closed"));
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        public ICommand CloseCommand { get; }

        public bool DoNotShowAgain { get; set; }

        /// <inheritdoc />
        public void Start()
        {
            showDialog.Start();
        }

        public async Task ShowIfNecessary()
        {
            if (await showDialog)
            {
                // The dialog is shown through the dispatcher at ApplicationIdle priority, and the
                // lambda discards the show task, so nothing here waits for the dialog to close.
                Dispatch.Action(() => dialogService.ShowDialogAsync(this).ConfigureAwait(false), DispatcherPriority.ApplicationIdle);
            }
        }

        public void ShowAgainChanged()
        {
            viewSettingsRepository.SetWithPersistence(DoNotShowOldProjectsDialogSetting, DoNotShowAgain);
        }

        private bool EvaluateShowDialog()
        {
            // An opted-out user skips the service call entirely and falls through to false.
            if (!viewSettingsRepository.GetWithPersistence<bool>(DoNotShowOldProjectsDialogSetting))
            {
                var serviceResponse = serviceConnector.Read(GetAnyOldProjectsUrl);
                // A valid response with a null value converts to false, because
                // Convert.ToBoolean(null) returns false.
                if (serviceResponse != null && serviceResponse.IsValid)
                    return Convert.ToBoolean(serviceResponse.DataResponse?.Value, CultureInfo.InvariantCulture);
                else
                    Log.Warn($"Service response invalid when asking if old projects exist: {serviceResponse?.DataResponse}");
            }

            // Reached when the user opted out or after an invalid response has been logged.
            return false;
        }
    }
}
