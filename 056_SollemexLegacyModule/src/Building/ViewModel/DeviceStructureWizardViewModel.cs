/*
 * Backs a dialog that offers three ways to set up a device structure: run the checked wizard
 * template, switch to manual setup of the building, or cancel. The constructor wires each command
 * to a private method and marks the first template as checked. Running a template executes it and
 * then closes the dialog. The manual path closes the dialog, steps navigation history back, then
 * opens the building tile container in the middle region. Cancel steps history back and then
 * closes the dialog.
 */
#region Using

using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Windows;

#endregion

namespace Sollemex.LegacyModule.Building.ViewModel
{
	public class DeviceStructureWizardViewModel : NotificationObject, IDeviceStructuredViewModel
	{
		#region Private Member

		private IViewController viewController;
		private INavigationRequestPerformer navigationRequestPerformer;
		private IEnumerable<IBuildingWizardTemplate> templates;
		private INavigationHistory naviHistory;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceStructureWizardViewModel" /> class.
		/// </summary>
		/// <param name="templates">The templates.</param>
		/// <param name="viewController">The view controller.</param>
		public DeviceStructureWizardViewModel(IEnumerable<IBuildingWizardTemplate> templates, IViewController viewController, INavigationRequestPerformer requestPerformer,INavigationHistory navigationHistory)
		{
			this.viewController = viewController;
			this.templates = templates;

			// The command parameter is ignored; the choice of template comes from the IsChecked
			// flags on Templates.
			CreateBuildingStructureCommand = new RelayCommand(ignored => RunWizard());
			CreateStructureManuell = new RelayCommand(ignored => GotoBuilding());
			CancelCommand = new RelayCommand(ignored => CancelWizard());

			// Set the first option as standard option:
			if(templates != null)
			templates.FirstOrDefault().IsChecked = true;


			naviHistory = navigationHistory;

			navigationRequestPerformer = requestPerformer;
		}

		#endregion

		#region Public Commands

		public ICommand CreateBuildingStructureCommand
		{
			get;
			private set;
		}

		public ICommand CreateStructureManuell
		{
			get;
			private set;
		}

		public ICommand CancelCommand
		{
			get;
			private set;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the templates.
		/// </summary>
		/// <value>The templates.</value>
		public IEnumerable<IBuildingWizardTemplate> Templates
		{
			get
			{
				return templates;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Goes to the building view.
		/// </summary>
		private void GotoBuilding()
		{

			viewController.CloseDeviceStructureDialog();
			naviHistory.GoBackAndClearForwardStepList();
			// After history has been rewound, a fresh navigation replaces the current step, and it
			// passes no target object.
			navigationRequestPerformer.PerformNavigation("BuildingTileContainer", "MiddleRegion", (IIdObject) null, false);
		}


		/// <summary>
		/// Runs the wizard
		/// </summary>
		private void RunWizard()
		{
			// The chosen template runs before the dialog closes, so the dialog is still open if
			// Execute throws.
			templates.Single(template => template.IsChecked).Execute();

			viewController.CloseDeviceStructureDialog();
		}

		private void CancelWizard()
		{
			// Unlike the manual path, cancelling triggers no new navigation and only returns to
			// the previous history step.
			naviHistory.GoBackAndClearForwardStepList();
			viewController.CloseDeviceStructureDialog();
		}
		#endregion
	}
}
