using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    /// <summary>
    /// The user management dialogs of a commissioned alarm system: adding a user is refused with a hint, deleting
    /// one asks for confirmation.
    /// </summary>
    public partial class AlarmUserManagementActor
    {
        private void ShowAddUserDialog()
        {
            addUserDialog = messageDialogCreator();
            addUserDialog.Title = Resources.Resources.UserManagementAddUserTitle;
            addUserDialog.Content = Resources.Resources.UserManagementAddUserContent;
            addUserDialog.AutomationId = "AddUserDialog";
            addUserDialog.AddCommand(command => { }, Resources.Resources.UserManagementAddUserOk, true);
            addUserDialog.Show();
        }

        /// <summary>
        /// Returns true only when the user chose to continue deleting.
        /// </summary>
        private bool ShowDeleteUserDialog()
        {
            var continueDelete = false;
            deleteUserDialog = messageDialogCreator();
            deleteUserDialog.Title = Resources.Resources.UserManagementDeleteUserTitle;
            deleteUserDialog.Content = Resources.Resources.UserManagementDeleteUserContent;
            deleteUserDialog.AutomationId = "DeleteUserDialog";
            deleteUserDialog.AddCommand(command => continueDelete = true, Resources.Resources.UserManagementDeleteUserContinue, false, ContinueDeleteUserId);
            deleteUserDialog.AddCommand(command => continueDelete = false, Resources.Resources.UserManagementDeleteUserCancel, true);
            deleteUserDialog.Show();
            return continueDelete;
        }
    }
}
