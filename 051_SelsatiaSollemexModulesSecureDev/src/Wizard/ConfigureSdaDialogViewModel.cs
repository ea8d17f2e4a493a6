/*
 * View model for the SDA setup dialog. It loads the stored connector id and key name, then shows
 * the connect page, or the already-configured page when both a key and a connector id are stored.
 * ConnectCommand runs Connect, which gets an authentication key from the connector id and
 * activation code and connects with it. On success it saves the key, key name, connector id and
 * device name and shows the connected page; on failure it shows the failed state. Each Show*
 * method sets a group of visibility flags and the header text together. Connect tasks are recorded
 * so the view model itself can be awaited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wizard
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    internal class ConfigureSdaDialogViewModel : DialogViewModelBase<string>, IConfigureSdaDialogViewModel
    {
        /// <summary>
        /// Unanchored, so it finds two letters, a hyphen and eight letters or digits anywhere in
        /// the input.
        /// </summary>
        private static readonly Regex ConnectorIdExpression = new Regex("[A-Za-z]{2}\\-[A-Za-z0-9]{8}");
        /// <summary>
        /// Each single character is tested against this pattern; only letters, digits and hyphens
        /// are kept.
        /// </summary>
        private static readonly Regex AllowedCharactersExpression = new Regex("[A-Za-z0-9\\-]+");
        private readonly ISdaPersistenceService sdaPersistenceService;
        private readonly ISdaApiClient sdaApiClient;
        private readonly ISdaConnectionStatusViewModel connectionStatusViewModel;
        private readonly ErrorsContainer<string> errorsContainer;
        /// <summary>
        /// Every started Connect task is added and none is removed; GetAwaiter waits for all of
        /// them.
        /// </summary>
        private readonly IList<Task> tasks = new List<Task>();
        private readonly IDialogHelper dialogHelper;
        /// <summary>
        /// Set after a successful connect and consumed by Finish, so the status hint is shown once.
        /// </summary>
        private bool successfulConnect;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, args) => { };

        public ConfigureSdaDialogViewModel(ISdaPersistenceService sdaPersistenceService, ISdaApiClient sdaApiClient, IProcess process,
                                           ISdaConnectionStatusViewModel connectionStatusViewModel, IDialogHelper dialogHelper)
        {
            errorsContainer = new ErrorsContainer<string>(this.OnErrorsChanged);
            this.sdaPersistenceService = sdaPersistenceService;
            this.sdaApiClient = sdaApiClient;
            this.connectionStatusViewModel = connectionStatusViewModel;
            this.dialogHelper = dialogHelper;
            // Goes through the ConnectorId setter, so the stored value is filtered and normalized
            // too.
            ConnectorId = this.sdaPersistenceService.SdaShortConnectorId;
            SdaAuthorizationKeyName = this.sdaPersistenceService.SdaAuthorizationKeyName;

            ContinueCommand = new RelayCommand(_ => ShowConnectConfiguration());
            // The task is recorded before it is awaited, so GetAwaiter covers a connect that is
            // still running. The command is disabled while connecting or while ActivationCode has
            // validation errors.
            ConnectCommand = new RelayCommand(async _ =>
                                              {
                                                  var task = Connect();
                                                  tasks.Add(task);
                                                  await task.ConfigureAwait(continueOnCapturedContext: false);
                                              },
                                              ignore => !ConnectingVisible && !errorsContainer.GetErrors(() => ActivationCode).Any());
            CloseCommand = new RelayCommand(Finish);
            ShowPortal = new RelayCommand(obj => process.Start(Resources.LocalizedGeraetePortalHyperLink));

            // Gives ValidateActivationCode a value for ActivationCode.Length.
            ActivationCode = string.Empty;
            if (string.IsNullOrEmpty(this.sdaPersistenceService.SdaAuthorizationKey) || string.IsNullOrEmpty(ConnectorId))
            {
                ShowConnectConfiguration();
            }
            else
            {
                ShowAlreadyConfiguredConfiguration();
            }
        }

        public bool HasErrors => errorsContainer.HasErrors;

        /// <summary>
        /// The argument is ignored; the current ActivationCode is validated and the error text
        /// returned.
        /// </summary>
        public Func<string, string> GetActivationCodeError => ValidateActivationCode;

        public bool ConnectedVisible
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ConnectVisible
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool AlreadyConnectedVisible
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool CancelVisible
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ConnectingVisible
        {
            get => Get<bool>();
            // Raising CanExecuteChanged here re-enables or disables ConnectCommand as soon as the
            // connecting state changes.
            private set
            {
                Set(value);
                ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ConnectingFailed
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public string HeaderText
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ConnectorId
        {
            get => Get<string>();
            // Filters, then normalizes. For example, "ab-12cd34ef!x" becomes "ab-12cd34efx", the
            // pattern finds "ab-12cd34ef" and the stored value is "AB-12CD34EF". Input without a
            // match is kept as filtered.
            set
            {
                value = RemoveUnallowedCharacters(value);
                Set(ValidateConnectionId(value));
            }
        }

        /// <summary>
        /// The first error message, or null when there is none.
        /// </summary>
        public string ActivationCodeError => errorsContainer.GetErrors(() => ActivationCode).FirstOrDefault();

        public string ActivationCode
        {
            get => Get<string>();
            set => Set(value);
        }

        public string AuthenticationKey
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SdaAuthorizationKeyName
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand ConnectCommand { get; }

        public ICommand ContinueCommand { get; }

        public ICommand CloseCommand { get; }

        public ICommand ShowPortal { get; }

        /// <summary>
        /// Completes when all recorded connect tasks finish, or at once if none have started.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return Task.WhenAll(tasks).GetAwaiter();
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return errorsContainer.GetErrors(propertyName);
        }

        public IEnumerable<string> GetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            return errorsContainer.GetErrors(propertyExpression);
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// For each character of the input, every occurrence of a disallowed character is removed
        /// from the result, so "a b" becomes "ab". Null input gives null.
        /// </summary>
        private string RemoveUnallowedCharacters(string value)
        {
            var result = value;
            value?.ToCharArray().ForEach(chr => result = RemoveUnallowedCharacter(chr, result));

            return result;
        }

        private string RemoveUnallowedCharacter(char character, string value)
        {
            return AllowedCharactersExpression.IsMatch($"{character}") ? value : value.Replace($"{character}", string.Empty);
        }

        private string ValidateConnectionId(string value)
        {
            var matchingConnector = value == null ? null : ConnectorIdExpression.Matches(value);
            return matchingConnector == null || matchingConnector.Count <= 0 ? value : matchingConnector[0].Value.ToUpper();
        }

        /// <summary>
        /// Replaces all ActivationCode errors. The only rule is a minimum length of 9. Returns the
        /// message, or an empty string when the code is valid.
        /// </summary>
        private string ValidateActivationCode(string actualValue = null)
        {
            var result = string.Empty;
            errorsContainer.ClearErrors(() => ActivationCode);

            var errors = new List<string>();

            if (ActivationCode.Length < 9)
            {
                errors.Add(Resources.ActivationCodeTooShort);
                result = Resources.ActivationCodeTooShort;
            }

            errorsContainer.SetErrors(() => ActivationCode, errors);

            return result;
        }

        private void ShowAlreadyConfiguredConfiguration()
        {
            AlreadyConnectedVisible = CancelVisible = true;
            ConnectingFailed = ConnectedVisible = ConnectVisible = false;
            HeaderText = Resources.SdaAlreadyConfigured;
        }

        private void ShowConnectConfiguration()
        {
            ConnectVisible = CancelVisible = true;
            ConnectedVisible = AlreadyConnectedVisible = false;
            ConnectingFailed = ConnectingVisible = false;
            HeaderText = Resources.ConfigureRemoteConnection;
        }

        private void ShowConnectedConfiguration()
        {
            ConnectedVisible = true;
            CancelVisible = AlreadyConnectedVisible = false;
            ConnectVisible = ConnectingVisible = ConnectingFailed = false;
            HeaderText = Resources.RemoteConnectionEstablished;
        }

        private async Task Connect()
        {
            // Disables ConnectCommand for the duration of the attempt.
            ConnectingVisible = true;

            if ((await ConnectionTask()).Success)
            {
                // All values are assigned before Save so they are persisted together.
                sdaPersistenceService.SdaAuthorizationKeyName = SdaAuthorizationKeyName;
                sdaPersistenceService.SdaAuthorizationKey = AuthenticationKey;
                sdaPersistenceService.SdaShortConnectorId = ConnectorId;
                // The device name is fetched with the new key before saving.
                sdaPersistenceService.SdaDeviceName = sdaApiClient.GetDeviceName(ConnectorId, AuthenticationKey);

                sdaPersistenceService.Save();
                ShowConnectedConfiguration();
                successfulConnect = true;
            }
            else
            {
                // Re-enables ConnectCommand and shows the failed state.
                ConnectingVisible = false;
                ConnectingFailed = true;
            }
        }

        private async Task<IConnectionResult> ConnectionTask()
        {
            // Clears a previous failure before a new attempt.
            ConnectingFailed = false;
            // The activation code is sent trimmed.
            var result = sdaApiClient.CreateAuthenticationKey(ConnectorId, ActivationCode?.Trim());

            // A null result or an empty key name fails without any connect attempt. When the key
            // is empty, the activation code itself is used as the authentication key.
            if (!string.IsNullOrEmpty(result?.Name))
            {
                SdaAuthorizationKeyName = result.Name;
                AuthenticationKey = string.IsNullOrEmpty(result.Key) ? ActivationCode : result.Key;

                return await sdaApiClient.ConnectAsync(ConnectorId, AuthenticationKey, new CancellationTokenSource());
            }

            return new ConnectionResultFactory().CreateFailure("");
        }

        /// <summary>
        /// Closes the dialog. The status hint appears only after a successful connect, and the flag
        /// is reset so a later close does not repeat it.
        /// </summary>
        private void Finish(object obj)
        {
            dialogHelper.CloseConfigurationDialog();

            if (successfulConnect)
            {
                connectionStatusViewModel.ShowHint();
                successfulConnect = false;
            }
        }
    }
}
