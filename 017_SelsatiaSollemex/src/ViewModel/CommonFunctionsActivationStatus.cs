/*
 * Holds two flags, undo/redo and navigation-command availability, both starting true; each setter
 * ignores an assignment equal to the current value, so change notification is raised only on a
 * real change and bindings refresh just then.
 */
using Selsatia.Sollemex.Core.Contracts;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
	public class CommonFunctionsActivationStatus : BindableBase, IShellService
	{
		private bool isUndoRedoEnabled = true;

		public bool IsUndoRedoEnabled
		{
			get { return isUndoRedoEnabled; }
			set
			{
				if (value.Equals(isUndoRedoEnabled))
				{
					return;
				}
				isUndoRedoEnabled = value;
				RaisePropertyChanged(() => IsUndoRedoEnabled);
			}
		}

		private bool areNavigationCommandsEnabled = true;

		public bool AreNavigationCommandsEnabled
		{
			get { return areNavigationCommandsEnabled; }
			set
			{
				if (value.Equals(areNavigationCommandsEnabled))
				{
					return;
				}
				areNavigationCommandsEnabled = value;
				RaisePropertyChanged(() => AreNavigationCommandsEnabled);
			}
		}
	}
}
