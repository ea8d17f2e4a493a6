/*
 * Code-behind for the project settings panel, which expects a ProjectViewModel as DataContext.
 * Each time the DataContext changes, it moves its subscription to the settings view model's
 * OpenMailClientEvent and binds the e-mail address grid to that view model's address list. When
 * the event fires, it builds an invitation subject, body and recipient list from resources and
 * view-model data, then composes the mail on a separate STA thread through MAPI with a temp-folder
 * attachment.
 */
using Sollemex.LegacyModule.Common;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Sollemex.LegacyModule.Project.View
{
    using System.ComponentModel;
    using System.Linq;
    using System.Net.Mail;
    using System.Threading;
    using System.Windows;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Controls;
    using Sollemex.LegacyModule.Contracts.Properties;
    using Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Core.ViewModels;
    using Sollemex.LegacyModule.Project.ViewModel;
    using Contracts.Project;
    using Selsatia.Sollemex.Models;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Interaction logic for ProjectSettings.xaml.
    /// </summary>
    public partial class ProjectSettings : UserControl
    {
        public ProjectSettings()
        {
            InitializeComponent();
            // Skipping the subscription in the designer keeps the view-model cast from running
            // against design-time data contexts.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                DataContextChanged += ProjectSettingsDataContextChanged;
            }
        }

        private IProjectSettingViewModel ProjectSettingsViewModel
        {
            get { return ProjectViewModel.ProjectSettings; }
        }

        private ProjectViewModel ProjectViewModel
        {
            // A direct cast, so any DataContext that is not a ProjectViewModel throws
            // InvalidCastException when either property is read.
            get { return (ProjectViewModel) DataContext; }
        }

        /// <summary>
        /// These three fields carry the message from the event handler to SendPerEmail on the
        /// worker thread; the handler fills them before starting that thread.
        /// </summary>
        private string emailSubject;
        private string emailBody;
        private IList<string> emailAddresses;

        private void ProjectSettingsViewModelOpenMailClientEvent(object sender, System.EventArgs e)
        {

            emailSubject = Sollemex.LegacyModule.Contracts.Properties.Resources.InvitationEmailSubject + ProjectViewModel.ProjectName;
            emailBody = Sollemex.LegacyModule.Contracts.Properties.Resources.InvitationEmailFixedText + "\n\n" + ProjectSettingsViewModel.AdditionalText;
            // Copied into a new list of plain strings, so the worker thread enumerates a snapshot
            // rather than the live view-model collection.
            emailAddresses = new List<string>(ProjectSettingsViewModel.EmailAddresses.Select(em => em.EmailAddress));
 
           Thread thread = new Thread(SendPerEmail);
           // The worker thread is set to single-threaded apartment before Start, because the
           // apartment state cannot be changed once the thread is running.
           thread.SetApartmentState(ApartmentState.STA);
           thread.Start();
         }


        void SendPerEmail()
        {
            MAPI mapi = new MAPI();
          
            // Attaches a fixed file named Invitation.kfpt from the current user's temp folder.
            mapi.AddAttachment(Path.Combine(Path.GetTempPath(), "Invitation.kfpt"));
            foreach (string emailAddress in emailAddresses)
            {
                // Null addresses are skipped; empty strings still go through as recipients.
                if (emailAddress != null)
                {
                    mapi.AddRecipientTo(emailAddress);
                }
                
            }
             mapi.SendMailPopup(emailSubject, emailBody);
             
      }


       
        private void ProjectSettingsDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unbinding first keeps the grid from showing the old list if the new DataContext is
            // null.
            datagridEmailAddresses.ItemsSource = null;
            var oldDataContext = (ProjectViewModel)e.OldValue;
            if (oldDataContext != null)
                oldDataContext.ProjectSettings.OpenMailClientEvent -= ProjectSettingsViewModelOpenMailClientEvent;

            if(DataContext != null)
            {
                ProjectSettingsViewModel.OpenMailClientEvent += ProjectSettingsViewModelOpenMailClientEvent;
                datagridEmailAddresses.ItemsSource = ProjectSettingsViewModel.EmailAddresses;
            } 
               
        }
    }
}
