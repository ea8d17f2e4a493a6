/*
 * Backs a project settings view that gathers email addresses and sends a project invitation. The
 * constructor wires the EmailAddresses collection so that an added EmailAddressViewModel can
 * remove itself through its delete command. OpenEmailClientCommand is enabled only when
 * CanOpenEmailClient finds a registered mail client, at least one usable address and no running
 * fixmapi process. That check also sets EmailHint for the view. Executing the command writes an
 * invitation XML file to the temp folder and raises OpenMailClientEvent, and subscribers do the
 * actual mail handling.
 */
namespace Sollemex.LegacyModule.Project.ViewModel
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows.Input;
    using System.Xml.Linq;

    using Microsoft.Win32;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Models;
    using Selsatia.Sollemex.Models.Interfaces;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Project.Managment;
    using Selsatia.Sollemex.Core.Ui.Project;
    using Selsatia.Sollemex.Core.Project.Validation;

    public class ProjectSettingViewModel : DynamicViewModelBase, IProjectSettingViewModel
    {
        #region Fields
        /// <summary>
        /// Builds the startup project from the base URI, the view model id and the entity name; it
        /// is called once for each invitation.
        /// </summary>
        private readonly Func<Uri, IIdObject, string, IGptStartUpProject> createStartUpProject;
        /// <summary>
        /// Supplies the UserName that is stamped on each invitation as its sender.
        /// </summary>
        private readonly ISettingsModel settinsModel;

        private RelayCommand openEmailClientCommand;
        private IEmailAddressViewModel selectedEmailAddress;
        private string emailHint;
        private string additionalText;
        #endregion

        #region Constructor
        public ProjectSettingViewModel(IDynamicModel model, Func<Uri, IIdObject, string, IGptStartUpProject> createStartUpProject, ISettingsModel settinsModel)
            : base(model)
        {
            this.settinsModel = settinsModel;
            this.createStartUpProject = createStartUpProject;
            this.EmailAddresses = new System.Collections.ObjectModel.ObservableCollection<IEmailAddressViewModel>();
            // Only items added after this point through Add notifications get their delete command
            // hooked, and only the first new item of each notification.
            this.EmailAddresses.CollectionChanged += this.EmailAddressesCollectionChanged;
        }
        #endregion

        #region Public Events
        public event EventHandler OpenMailClientEvent;
        #endregion

        #region Public Properties
        public System.Collections.ObjectModel.ObservableCollection<IEmailAddressViewModel> EmailAddresses { get; set; }

        public IEmailAddressViewModel SelectedEmailAddress
        {
            get
            {
                return this.selectedEmailAddress;
            }
            set
            {
                this.selectedEmailAddress = value;
            }
        }

        public string EmailHint
        {
            get
            {
                return this.emailHint;
            }
            set
            {
                this.emailHint = value;
                // Raising the change lets the view refresh the hint, which CanOpenEmailClient
                // rewrites whenever command state is queried.
                this.OnPropertyChanged("EmailHint");
            }
        }

        public string AdditionalText
        {
            get
            {
                return this.additionalText;
            }

            set
            {
                this.additionalText = value;
            }
        }

        public ICommand OpenEmailClientCommand
        {
            get
            {
                // Created once and cached. Each CanExecute query runs CanOpenEmailClient, which
                // reads the registry and the process list again.
                return this.openEmailClientCommand
                   ?? (this.openEmailClientCommand =
                       new RelayCommand(param => this.CreateMailAttachement(), param => this.CanOpenEmailClient()));
            }
        }
        #endregion

        #region Protected Methods

        protected override void SubscribeToEventAggregator()
        {
        }

        protected override void TypeValidator(IDynamicModel newModel)
        {
            // Any model whose Category is not Project is rejected, so this view model binds only
            // project entities. The message is formatted with the invariant culture from this
            // instance and the current Model.
            if (newModel.Category != Selsatia.Sollemex.Universal.Types.EntityType.Project)
            {
                throw new DynamicViewModelTypeException(string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.DynamicViewModelTypeExceptionText,
                    this,
                    this.Model));
            }
        }
        #endregion

        #region Private Methods

        private void EmailAddressesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Items that are not of the concrete type EmailAddressViewModel are added without
                // a delete hook.
                var emailAddressViewModel = e.NewItems[0] as EmailAddressViewModel;
                if (emailAddressViewModel != null)
                {
                    emailAddressViewModel.DeleteEmailAddressCommand.CommandWasExecuted += this.DeleteEmailAddressCommandCommandWasExecuted;
                }
            }
        }

        private void DeleteEmailAddressCommandCommandWasExecuted(object sender, EventArgs args)
        {
            var emailAddress = (EmailAddressViewModel)sender;
            //// case welcome layer => EmailAddressCollection does not containts a Sollemex creator address
            if (this.EmailAddresses.Count == 1 && !EmailValidation.IsEmail(emailAddress.EmailAddress))
            {
                return;
            }

            if (this.EmailAddresses.Count > 0)
            {
                // Unsubscribing before removal stops the removed item from calling back into this
                // view model.
                emailAddress.DeleteEmailAddressCommand.CommandWasExecuted -= this.DeleteEmailAddressCommandCommandWasExecuted;
                this.EmailAddresses.Remove(emailAddress);
            }
        }

        private bool CanOpenEmailClient()
        {
            // Reads SOFTWARE\Clients\Mail under HKLM. If the key is missing, execution falls
            // through to the no-client hint at the end.
            RegistryKey key = Registry.LocalMachine;
            RegistryKey mailClientKey = key.OpenSubKey(@"SOFTWARE\Clients\Mail");
            if (mailClientKey != null)
            {
                // A null or empty value counts as no configured mail client.
                var mailClient = (string)mailClientKey.GetValue(string.Empty);

                if (string.IsNullOrEmpty(mailClient))
                {
                    this.EmailHint = Resources.EmailAddressHintNoClient;
                    return false;
                }
                
                // An empty list disables sending and explains why through the hint.
                if (this.EmailAddresses.Count == 0)
                {
                    this.EmailHint = Resources.EmailAddressHintEmptyList;
                    return false;
                }
                
                //// welcome page has a prototype address without userdaten
                if (this.EmailAddresses.Count == 1 && !EmailValidation.IsEmail(this.EmailAddresses[0].EmailAddress))
                {
                    // The hint is left as it was here, so the view keeps whatever message was
                    // shown before.
                    return false;
                }
                
                //// There is an installation in progress and is therefore not started.
                if (Process.GetProcessesByName("fixmapi").Length > 0)
                {
                    // While any process named fixmapi runs, the command stays disabled and the
                    // hint is not changed.
                    return false;
                }
                
                // The hint is cleared only when every check passes.
                this.EmailHint = string.Empty;
                return true;
            }
            
            this.EmailHint = Resources.EmailAddressHintNoClient;
            return false;
        }

        private void CreateMailAttachement()
        {
            string path = Path.GetTempPath();
            // The file name is fixed, so an earlier invitation in the temp folder is removed
            // before the new one is saved.
            string invitationFile = Path.Combine(path, "Invitation.kfpt");

            if (File.Exists(invitationFile))
            {
                File.Delete(invitationFile);
            }
            
            // EntityName is resolved at runtime through dynamic. If the object has no such member,
            // the call throws when it runs, not at compile time.
            GptStartUpProject startup = this.createStartUpProject(this.BaseUri, ((IViewModel)this).Id, ((dynamic)this).EntityName);
            // Pairs the startup project with the current user name and the local time of sending.
            GptProjectInvitation gptProjectInvitation = new GptProjectInvitation(this.settinsModel.UserName, DateTime.Now, startup);

            XElement xInvitation = gptProjectInvitation.ToXdocument();
            xInvitation.Save(invitationFile);

            // The event is raised only after the file is saved, so handlers can attach the
            // invitation.
            this.OnOpenMailClientEvent(new EventArgs());
        }
   
        private void OnOpenMailClientEvent(EventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            EventHandler handler = this.OpenMailClientEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }
}
