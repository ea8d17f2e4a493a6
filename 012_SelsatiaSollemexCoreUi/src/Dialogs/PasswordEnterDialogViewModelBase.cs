// ReSharper disable InconsistentNaming
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using global::Selsatia.Sollemex.Core;
    using Universal;
    using Universal.Extensions;
    using Universal.Helper;

    /// <summary>
    /// Base for password-entry dialog view models. It holds the entered password, the new password,
    /// a name and error details. It also offers per-property validation errors through GetErrors,
    /// HasErrors and ErrorsChanged. The only rule checked here is that PasswordConsistent must be
    /// true.
    /// </summary>
    public abstract class PasswordEnterDialogViewModelBase : MessageDialogViewModel
    {
        protected const string ChangePasswordState = "ChangePasswordState";
        /// <summary>
        /// Maps a property name to its messages. Only the PasswordConsistent key is ever added
        /// here.
        /// </summary>
        private readonly IDictionary<string, IList<string>> errors = new Dictionary<string, IList<string>>();

        protected PasswordEnterDialogViewModelBase(IDialogService dialogService) : base(dialogService) 
        { 
        }

        protected PasswordEnterDialogViewModelBase() 
        { 
        }

        public virtual event EventHandler PasswordWrongEvent;

        public virtual event EventHandler ErrorOnChangePasswordEvent;

        public virtual event EventHandler SuccessfulChangedPasswordEvent;

        public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public string EnteredPassword { get => this.Get<string>(); set => this.Set(value); }

        public string NewEnteredPassword
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Name { get => this.Get<string>(); set => this.Set(value); }

        public bool PasswordConsistent
        {
            get => this.Get<bool>();
            set
            {
                // ClearErrors must run before Validate, because Validate uses Dictionary.Add,
                // which throws on a duplicate key. Setting false twice in a row would otherwise
                // throw. Both helpers receive "PasswordConsistent" through CallerMemberName. For
                // example, setting false stores "Passwords do not match", makes HasErrors true and
                // raises ErrorsChanged. Setting true removes the entry and raises it again.
                this.Set(value);
                this.ClearErrors();
                this.Validate();
                this.RaisePropertyChanged(nameof(this.CanChangePassword));
            }
        }

        /// <summary>
        /// Change notification for this property is raised only from the PasswordConsistent setter.
        /// An override that depends on other state must raise its own notification.
        /// </summary>
        public virtual bool CanChangePassword => this.PasswordConsistent;

        public string ErrorDetails { get => this.Get<string>(); set => this.Set(value); }

        /// <summary>
        /// HasErrors is true whenever any property has stored messages.
        /// </summary>
        public bool HasErrors => this.errors.Any();

        public virtual string RetryState => ChangePasswordState;

        /// <summary>
        /// Yields the stored messages for the property, and nothing for null or
        /// unknown names.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName != null && this.errors.ContainsKey(propertyName))
            {
                foreach (var error in this.errors[propertyName])
                {
                    yield return error;
                }
            }
        }

        public void CancelPasswordDialog()
        {
            this.Cancel();
        }

        /// <summary>
        /// Shows this instance through the dialog service and completes with the command the dialog
        /// closes with.
        /// </summary>
        public override Task<MessageDialogCommand> ShowDialogAsync() => this.DialogService.ShowDialogWithViewModelAsync(this);

        public void ContinueWithoutNewPassword()
        {
            this.Close();
        }

        protected virtual void RaisePasswordWrongEvent()
        {
            this.PasswordWrongEvent?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void RaiseSuccessfulChangedPasswordEvent()
        {
            // The success event is routed through Dispatch.Action. The other raise methods invoke
            // their handlers directly on the calling thread.
            Dispatch.Action(() => this.SuccessfulChangedPasswordEvent?.Invoke(this, EventArgs.Empty));
        }

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            this.ErrorsChanged?.Invoke(this, e);
        }

        protected virtual void RaiseErrorOnChangePasswordEvent()
        {
            this.ErrorOnChangePasswordEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void SetErrorDetails<T>(T errorsDetails)
        {
            // The argument must not be null, because its ToString result becomes ErrorDetails.
            this.ErrorDetails = errorsDetails.ToString();
        }

        private void OnErrorsChanged(string propertyName)
        {
            this.OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
        }

        protected void Close()
        {
            // Closes with a default MessageDialogCommand. It is used when the user continues
            // without a new password.
            this.Close(new MessageDialogCommand());
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void Validate([CallerMemberName]string propertyName = null)
        {
            // Adds an error only when PasswordConsistent is false. Any other caller name leaves
            // the errors unchanged.
            if (propertyName == nameof(this.PasswordConsistent) && !this.PasswordConsistent)
            {
                this.errors.Add(propertyName, new[] { "Passwords do not match" });
                this.OnErrorsChanged(propertyName);
            }
        }

        private void ClearErrors([CallerMemberName] string propertyName = null)
        {
            // ErrorsChanged is raised only if an entry existed and was removed.
            if (!string.IsNullOrEmpty(propertyName) && this.errors.ContainsKey(propertyName))
            {
                this.errors.Remove(propertyName);

                this.OnErrorsChanged(propertyName);
            }
        }
    }
}
