/*
 * Backs the device package settings view. It shows the imported packages as a grouped, sorted
 * collection view, imports ZIP packages picked in a file dialog, and deletes the selected package
 * after a confirmation dialog. Imports and deletions both go through the catalog service. An
 * AggregateException from loading, or an ExpectedException from deleting, is turned into a single
 * user notification through the result notifier. The Add command opens the dialog and passes the
 * chosen files to LoadDevicePackages. The Delete command is enabled only while a package is
 * selected; it asks for confirmation and then calls the service.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Data;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Interactivity.DialogHelper;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Prism.Interactivity.InteractionRequest;

    /// <summary>
    /// ViewModel which stores information about all added device packages.
    /// </summary>
    public class DevicePackageManagementViewModel : NotifyBindableBase, IDevicePackageManagementViewModel
    {
        /// <summary>
        /// Receives the messages built from failed imports and failed deletions.
        /// </summary>
        private readonly IAsyncResultNotifier resultNotifier;
        private readonly IDeviceCatalogService service;

        private readonly ILocalDevicePackageViewModelCollection localDevicePackageViewModelCollection;
        private readonly IOpenFileDialog openDialog;
        /// <summary>
        /// Cached view that is built on the first read of Items and returned unchanged afterwards.
        /// </summary>
        private ICollectionView items;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePackageManagementViewModel"/> class.
        /// </summary>
        /// <param name="localDevicePackageViewModelCollection">
        /// The ViewModel which holds all imported device packages.
        /// </param>
        /// <param name="openFileDialog">Open File Dialog</param>
        /// <param name="interactionRequest">The interaction request.</param>
        /// <param name="service">The deviceCatalogService</param>
        /// <param name="resultNotifier">Notifier for import results</param>
        public DevicePackageManagementViewModel(
            ILocalDevicePackageViewModelCollection localDevicePackageViewModelCollection,
            IOpenFileDialog openFileDialog,
            InteractionRequest<Confirmation> interactionRequest,
            IDeviceCatalogService service,
            IAsyncResultNotifier resultNotifier)
        {
            this.resultNotifier = resultNotifier;
            this.service = service;
            this.localDevicePackageViewModelCollection = localDevicePackageViewModelCollection;
            this.openDialog = openFileDialog;
            this.DeletePackageConfirmationRequest = interactionRequest;
            this.AddDevicePackage = new RelayCommand(param => this.DoAddDevicePackage(), false);

            // The can-execute delegate ties the command's enabled state to whether a package is
            // selected.
            this.DeleteDevicePackage = new RelayCommand(
                param => this.DoDeleteDevicePackage(),
                param => this.CanDeleteDevicePackage(),
                false);
        }

        /// <summary>
        /// Gets AddDevicePackage Command
        /// </summary>
        public RelayCommand AddDevicePackage { get; }

        /// <summary>
        /// Gets DeleteDevicePackage Command
        /// </summary>
        public RelayCommand DeleteDevicePackage { get; }

        /// <summary>
        /// Gets dele packge confirmation Request.
        /// </summary>
        public InteractionRequest<Confirmation> DeletePackageConfirmationRequest { get; }

        /// <summary>
        /// Gets the locale device package view model.
        /// </summary>
        public ILocalDevicePackageViewModelCollection LocalDevicePackageViewModelCollection => this.localDevicePackageViewModelCollection;

        /// <summary>
        /// Gets help chapter link.
        /// </summary>
        public string HelpChapter => "main/General/Settings.htm#SetingsFirmware";

        /// <summary>
        /// Gets collection view of items.
        /// </summary>
        public ICollectionView Items
        {
            get
            {
                // The grouped view is built only once, so later reads share the same view and its
                // current position.
                if (this.items == null)
                {
                    var collection = new CollectionViewSource();
                    // Groups items by ProductName. The property name is taken from an expression
                    // on the interface, so it follows that member.
                    collection.GroupDescriptions.Add(
                        new PropertyGroupDescription(
                            PropertyNameResolver.GetPropertyName<IDeviceCatalogItemViewModel>((vm) => vm.ProductName)));
                    // Copies the sort descriptions present on the source collection's default view
                    // at this moment. The grouped view then keeps the same ordering, but sorts
                    // added to the default view later are not copied.
                    CollectionViewSource.GetDefaultView(this.localDevicePackageViewModelCollection.Items).SortDescriptions
                                        .ForEach(collection.SortDescriptions.Add);
                    collection.Source = this.localDevicePackageViewModelCollection.Items;
                    this.items = collection.View;
                }

                return this.items;
            }
        }

        /// <summary>
        /// Gets or sets selected DevicePackage.
        /// </summary>
        public IDeviceCatalogItemViewModel SelectedDevicePackage
        {
            get => this.Get<IDeviceCatalogItemViewModel>();
            set => this.Set(value);
        }

        /// <summary>
        /// Imports a device package using the given file path.
        /// </summary>
        /// <param name="filepaths">
        /// The file paths.
        /// </param>
        public void LoadDevicePackages(IEnumerable<string> filepaths)
        {
            // A null argument becomes an empty array. The array length is needed below to work out
            // how many files were added.
            var inputFilepaths = filepaths?.ToArray() ?? new string[0];

            try
            {
                // Only an AggregateException is handled here. Any other exception from the service
                // propagates to the caller.
                this.service.LoadDevicePackages(inputFilepaths);
            }
            catch (AggregateException aggregateException)
            {
                string notificationMessage = string.Empty;
                InfoMessageEventLevel notificationEventLevel = InfoMessageEventLevel.Info;

                // With exactly one failure, the message describes that specific problem. Any other
                // count, including zero, takes the summary branch.
                if (aggregateException.InnerExceptions.Count == 1)
                {
                    var innerException = aggregateException.InnerExceptions.First();
                    // The comparison uses exact types, so a subclass or any other exception type
                    // leaves the message empty at Info level.
                    if (innerException.GetType() == typeof(DeviceCatalogAlreadyExistsException))
                    {
                        // An already-existing package stays at Info level. The message shows the
                        // package type and its firmware version cut to three segments.
                        var deviceCatalogAlreadyExistsException = (DeviceCatalogAlreadyExistsException)innerException;
                        notificationMessage = string.Format(
                            Resources.DevicePackageAlreadyExistsExceptionMessage,
                            deviceCatalogAlreadyExistsException.DeviceCatalogItemModel.Type,
                            deviceCatalogAlreadyExistsException.DeviceCatalogItemModel.FirmwareVersion.ToThreeSegmentsVersionString());
                    }
                    else if (innerException.GetType() == typeof(DeviceCatalogNotValidException))
                    {
                        var deviceCatalogNotValidException = (DeviceCatalogNotValidException)innerException;
                        // Only the file name is shown, not the full path.
                        notificationMessage = string.Format(Resources.DevicePackageNotValidExceptionMessage, Path.GetFileName(deviceCatalogNotValidException.Path));
                        notificationEventLevel = InfoMessageEventLevel.Error;
                    }
                    else if (innerException.GetType() == typeof(DeviceCatalogFileException))
                    {
                        var deviceCatalogFileException = (DeviceCatalogFileException)innerException;
                        notificationMessage = string.Format(Resources.DevicePackageFileExceptionMessage, Path.GetFileName(deviceCatalogFileException.Path));
                        notificationEventLevel = InfoMessageEventLevel.Error;
                    }
                }
                else
                {
                    // The second argument counts the files that were not in the failure list. For
                    // example, 5 selected files with 2 failures format as 2 and 3.
                    notificationMessage = string.Format(Resources.MultipleDevicePackagesNotAddedExceptionMessage, aggregateException.InnerExceptions.Count, inputFilepaths.Length - aggregateException.InnerExceptions.Count);

                    // Any invalid or unreadable package raises the level to Error. If every
                    // failure is a duplicate package, the level stays Info.
                    if (aggregateException.InnerExceptions.Any(me => me.GetType() == typeof(DeviceCatalogNotValidException)) ||
                        aggregateException.InnerExceptions.Any(me => me.GetType() == typeof(DeviceCatalogFileException)))
                    {
                        notificationEventLevel = InfoMessageEventLevel.Error;
                    }
                }

                // A single notification is sent per import call, however many files failed.
                this.resultNotifier.Notify(notificationMessage, notificationEventLevel);
            }
        }

        private bool AskForUserConfirmation(IDeviceCatalogItemViewModel deviceCatalogItemViewModel)
        {
            // The result is read right after Raise returns, so a confirmation counts only if the
            // callback has run by then. Otherwise the result stays false and nothing is deleted.
            bool confirmationResult = false;

            // The text names the model's Name and FirmwareVersion, formatted with the current UI
            // culture.
            var dialogConfirmation = new DialogConfirmation
                                         {
                                             Title = Resources.DeleteDevicePackageDialogHeader,
                                             Content = string.Format(
                                                 CultureInfo.CurrentUICulture,
                                                 Resources.DeleteDevicePackageConfimMessage,
                                                 deviceCatalogItemViewModel.Model.Name,
                                                 deviceCatalogItemViewModel.Model.FirmwareVersion),
                                             ConfirmButtonText = Resources.DeleteDevicePackageConfirmationText,
                                             DeclineButtonText = Resources.DeleteDevicePackageDeclineText
                                         };

            this.DeletePackageConfirmationRequest.Raise(
                dialogConfirmation,
                cb => { confirmationResult = cb.Confirmed; });
            return confirmationResult;
        }

        private bool CanDeleteDevicePackage()
        {
            return this.SelectedDevicePackage != null;
        }

        private void DeleteDevice(IPackageDeviceModel model)
        {
            try
            {
                // The service raises ExpectedException for a deletion it refuses, and that becomes
                // a warning. Other exceptions propagate.
                this.service.Delete(model);
            }
            catch (Selsatia.Sollemex.Universal.Exceptions.ExpectedException)
            {
                this.resultNotifier.Notify(Resources.CanNotDeleteDevicePackage, InfoMessageEventLevel.Warning);
            }
        }

        private void DoAddDevicePackage()
        {
            // Only ZIP files can be picked, and multiple selection lets one dialog import several
            // packages at once.
            this.openDialog.Filter = "ZIP Files (*.zip)|*.zip";
            this.openDialog.Multiselect = true;
            var result = this.openDialog.ShowDialog();
            // ShowDialog returns a nullable bool. Both false and null leave everything unchanged.
            if (result == true)
            {
                // Set wait cursor while importing device package/s
                using (MouseCursor.Create(null))
                {
                    // The import runs inside the wait-cursor scope, which ends when
                    // LoadDevicePackages returns or throws.
                    this.LoadDevicePackages(this.openDialog.FileNames);
                }
            }
        }

        private void DoDeleteDevicePackage()
        {
            // The selection is captured once, so the confirmation text and the deletion refer to
            // the same item.
            var packageToDelete = this.SelectedDevicePackage;
            if (this.AskForUserConfirmation(packageToDelete))
            {
                this.DeleteDevice(packageToDelete.Model);
            }
        }
    }
}
