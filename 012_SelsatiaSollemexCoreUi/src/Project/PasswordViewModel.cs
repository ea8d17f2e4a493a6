namespace Selsatia.Sollemex.Core.Ui.Project
{
   using System;
   using System.Security;
   using System.Windows.Input;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal;
   using Selsatia.Sollemex.Universal.Extensions;
   using Selsatia.Sollemex.Universal.Interfaces.Helper;
   using Selsatia.Sollemex.Universal.Logging;
   using Selsatia.Sollemex.Universal.Types;

   using log4net;

   using Microsoft.Practices.Prism.Mvvm;

   /// <summary>
   /// ViewModel for the password view.
   /// </summary>
   public class PasswordViewModel : BindableBase, IPasswordViewModel
   {
      #region Static Fields

      /// <summary>
      /// The log.
      /// </summary>
      private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PasswordViewModel));

      #endregion

      #region Fields

      /// <summary>
      /// The cryptography helper.
      /// </summary>
      private readonly ICryptographyHelper cryptographyHelper;

      /// <summary>
      /// Command to save the password.
      /// </summary>
      private RelayCommand savePasswordCommand;

      /// <summary>
      /// Variable to know how to show the dialog about changing the password.
      /// </summary>
      private readonly IViewController viewController;

      /// <summary>
      /// The repository.
      /// </summary>
      private readonly IRepositoryFactory repositoryFactory;

      /// <summary>
      /// Dialog for changed password
      /// </summary>
      private readonly IDialogBase passwordChangedDialog;

      /// <summary>
      /// Actually secured password
      /// </summary>
      private SecureString password;

      #endregion

      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="PasswordViewModel"/> class.
      /// </summary>
      /// <param name="model">
      /// The Model.
      /// </param>
      /// <param name="cryptographyHelper">
      /// The cryptography Helper.
      /// </param>
      /// <param name="viewController">
      /// The view Controller.
      /// </param>
      /// <param name="messageDialogCreator">
      /// The message Dialog Creator.
      /// </param>
      /// <param name="repositoryFactory">
      /// The repository Factory.
      /// </param>
      public PasswordViewModel(
         IProjectModel model,
         ICryptographyHelper cryptographyHelper,
         IViewController viewController,
         Func<IDialogBase> messageDialogCreator,
         IRepositoryFactory repositoryFactory)
      {
         this.cryptographyHelper = cryptographyHelper;
         this.viewController = viewController;
         this.repositoryFactory = repositoryFactory;

         this.Model = model;
         // Model must be assigned first, because decryption reads Model.Password.
         this.Password = this.GetPasswordFromPersistence();

         // The dialog is built once and reused for every save.
         this.passwordChangedDialog = messageDialogCreator();

         if (this.passwordChangedDialog != null)
         {
            this.passwordChangedDialog.Title = Resources.ChangedPasswordDialogTitle;
            this.passwordChangedDialog.Content = Resources.ChangedPasswordDialogContent;

            this.passwordChangedDialog.Commands.Add(
               new MessageDialogCommand(
                  me =>
                     {
                        this.passwordChangedDialog.Close(me);
                        // Closed before showing commissioning so the two popups are not open
                        // together.
                        this.viewController.OpenCommissioningPopup();
                        this.viewController.OpenCommissioningPopup();
                        
                     },
                  Resources.ChangedPasswordDialogToCommissioningView,
                  true));
            this.passwordChangedDialog.Commands.Add(
               new MessageDialogCommand(
                  this.passwordChangedDialog.Close,
                  Resources.ChangedPasswordDialogClose));
         }
      }

      #endregion

      #region Public Events

      /// <summary>
      ///   Fired, if an action is performed by the view model
      /// </summary>
      public event EventHandler<NotifyActionPerformedEventArgs> Notification;

      #endregion

      #region Public Properties

      /// <summary>
      /// The model which represents the project.
      /// </summary>
      public IProjectModel Model
      {
         get
         {
            return this.Get<IProjectModel>();
         }

         set
         {
            this.Set(value);
         }
      }

      /// <summary>
      ///     Gets the save password command.
      /// </summary>
      public ICommand SavePasswordCommand
      {
         get
         {
            return this.savePasswordCommand
               ?? (this.savePasswordCommand = new RelayCommand(param => this.SavePassword(), param => this.CanSavePassword()));
         }
      }

      /// <summary>
      ///   Gets or sets a value indicating whether passwords are consistent.
      /// </summary>
      public bool PasswordConstistently { get; set; }

      /// <summary>
      /// Gets or sets the password.
      /// </summary>
      public string Password 
      { 
         get
         {
            // Converts the stored SecureString back to a plain string on every read.
            return password.ToPlainString();
         }

         set
         {
            // Each assignment replaces the SecureString.
            password = value.ToSecureString();
            RaisePropertyChanged(() => Password);
         }
      }
      #endregion

      /// <summary>
      /// The action message.
      /// </summary>
      public string ActionMessage
      {
         get
         {
            return Resources.ActionMessagePasswordWasSet;
         }
      }

      #region Methods

      /// <summary>
      /// The can save password.
      /// </summary>
      /// <returns>
      /// The <see cref="bool"/>.
      /// </returns>
      private bool CanSavePassword()
      {
         return this.PasswordConstistently;
      }

      /// <summary>
      /// The gets the password from persistence.
      /// </summary>
      /// <returns>
      /// The <see cref="string"/>.
      /// </returns>
      private string GetPasswordFromPersistence()
      {
         var encryptedPassword = this.Model.Password;
         return this.cryptographyHelper.DecryptString(encryptedPassword);
      }

      /// <summary>
      /// The save password.
      /// </summary>
      private void SavePassword()
      {
         using (var repository = this.repositoryFactory.CreateRepository())
         {
            // Only the encrypted form is stored on the model; the plain value stays in this view
            // model.
            this.Model.Password = this.cryptographyHelper.EncryptString(this.Password);
            repository.UpdateAndSave(this.Model);
         }

         // Assumes the dialog factory returned a dialog; the constructor allows null, which would
         // throw here after the password has already been saved.
         this.passwordChangedDialog.ShowDialogAsync();
         Log.Info("Password was changed!");
      }

      #endregion
   }
}
