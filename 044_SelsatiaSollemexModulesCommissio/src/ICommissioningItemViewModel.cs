/*
 * Contract for the view model of one commissioning item: it wraps an ICommissioningItemModel and
 * an ICommissioningProcess and exposes run state, progress, warnings, errors and device
 * description text for binding. It also offers commands to delete the item and open a details
 * popup, and raises INotifyPropertyChanged so bound views can refresh.
 */
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
	public interface ICommissioningItemViewModel : IViewModel, INotifyPropertyChanged
	{
	    ICommand DeleteCommand { get; }
	    string DeleteMenuText { get; }

        /// <summary>
        /// Nullable, so it carries a third state besides true and false.
        /// </summary>
        bool? AppDataReset { get; set; }
		ICommissioningItemModel Model { get; }

		/// <summary>
		/// Settable, so a process can be attached after the view model exists.
		/// </summary>
		ICommissioningProcess Process { get; set; }

		bool IsMarkedForDownload { get; set; }

		bool IsRunning { get; }

		int Progress { get; }

		string DownloadStateMessage { get; }

		bool IsUnpairNeeded { get; }
		string DescriptionName { get; }
		string DescriptionProductName { get; }
		string DescriptionType { get; }
		string DescriptionMacAddress { get; }
		string DescriptionDeviceId { get; }
		string DescriptionFirmwareVersion { get; }
		string DescriptionIpAddress { get; }

		string Title { get; }
	    string IpAddress { get; }
        bool IsVisible { get; }
		bool IsCanceled { get; }

		bool ResetAppDataPropertyVisible { get; }

		bool IsWarning { get; }
		bool IsError { get; }
		bool HasWarningsOrErrors { get; }
		string Details { get; }
		
		bool IsDetailsPopupOpen { get; set; }
		ICommand OpenDetailsPopupCommand { get; }


		string Hint { get; }
		string DeviceId { get; }
		bool IsOffline { get; }
		string FirmwareVersionShort { get; }

		bool ValidatePassword();
	}
}
