/*
 * Sets up the processing screen shown while a project is imported from a bus configuration. The
 * constructor fills in the view name, the header and indicator texts from resources, and a device
 * image from a pack URI, then loads the content view. The interface's tile placeholder is passed
 * straight through to the base class.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
	public class ImportFromBusConfigurationProcessingViewModel : ProjectCreationProcessingViewModelBase, IImportFromBusConfigurationProcessingViewModel
	{
		public ImportFromBusConfigurationProcessingViewModel(IComponentContext container) : base(container)
		{
			this.ViewName = "ProcessingView";

			this.HeaderText = Properties.Resources.ImportFromBusConfigurationProcessingHeaderText;
			this.ProcessIndicatorText = Properties.Resources.ImportFromBusConfigurationProcessingIndicatorText;

			this.DeviceBitmap = new BitmapImage(new System.Uri("pack://application:,,,/Sollemex.Style;component/Assets/Graphics/selsatia-tks-ip-datenschnittstelle.png", System.UriKind.Absolute));

			// Runs last, after the texts and image are set, so the content view is loaded once
			// those values are in place.
			this.GetContentView("ImportFromBusConfigurationProcessingView");
		}

		#region IImportFromBusConfigurationProcessingViewModel Members

		public ImageSource DeviceBitmap
		{
			get;
			private set;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The explicit interface member only forwards the base-class instance, so the interface
		/// and the base always expose the same object.
		/// </summary>
		IProjectTileDummyViewModel IImportFromBusConfigurationProcessingViewModel.ProjectTileDummyViewModel => base.ProjectTileDummyViewModel;

		#endregion
	}
}
