using System;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
	internal partial class ConfigurableCommissioningOperationViewModel
	{
		/// <summary>
		/// Tells the user once per run that the device may be detached: only while its components are still being
		/// configured after the commissioning itself has finished.
		/// </summary>
		private void OpenDetachDialog(object appliedComponentStateChanges)
		{
			if (showDetachDialog && CommissioningViewModel?.IsRunning == false && Model.IsRunning)
			{
				showDetachDialog = false;
				var messageDialog = messageDialogCreator();
				messageDialog.Title = Resources.Resources.DetachDialogTitle;
				messageDialog.AutomationId = "detachDialog";
				messageDialog.Content = Resources.Resources.DetachDialogContent + Environment.NewLine + Resources.Resources.DetachDialogDetails;
				messageDialog.AddCommand(_ => { }, Resources.Resources.Ok, true, "closeDetachDialog");
				messageDialog.Show();
			}
		}
	}
}
