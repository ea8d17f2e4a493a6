/*
 * Drives the license manager screen: it shows the license service's own item collection, grouped
 * and sorted in the WPF default collection view, and exposes commands to open the app shop, import
 * license files and delete unused licenses. Grouping and sorting are set up once at construction
 * and applied again on every change to the service collection. Imported file paths go straight to
 * the license service, and the returned result is turned into one info, warning or error message
 * through the async result notifier.
 */
namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    public class LicenseManagerViewModel : NotifyBindableBase, ILicenseManagerViewModel
    {
        /// <summary>
        /// Lists .xml and .lic files first and adds an all-files entry as a fallback choice.
        /// </summary>
        private static readonly string ImportableLicenseFilesFilter = FileFilterHelper.AppendAllFilesFilter(FileFilterHelper.CreateMultipleFilesFilter(Resources.LicenseFilterText, new[] { ".xml", ".lic" }), Resources.AllFiles);
        /// <summary>
        /// Placeholder in LicensesAddedMessage that is replaced by the number of added licenses.
        /// </summary>
        private const string LicenseCountIdentifier = "{count}";

        private readonly ILicenseService licenseService;
        private readonly Lazy<IOpenFileDialog> openFileDialog;
        private readonly IAsyncResultNotifier asyncResultNotifier;

        public LicenseManagerViewModel(ILicenseService licenseService, IProcess process, Lazy<IOpenFileDialog> openFileDialog, IAsyncResultNotifier asyncResultNotifier)
        {
            this.licenseService = licenseService;
            this.openFileDialog = openFileDialog;
            this.asyncResultNotifier = asyncResultNotifier;

            this.NavigateToSelsatiaAppShop = new RelayCommand(param => process.Start(AppShopUrlProvider.GetUrl()), false);
            this.ImportLicenseFileCommand = new RelayCommand(param => this.ImportLicenseFile(), false);
            this.DeleteLicenseFilesCommand = new RelayCommand(param => this.DeleteLicenseFiles(), false);

            // Runs after the commands are created, so the view model is fully set up before the
            // collection observer is attached.
            this.InitLicenses();
        }

        public IObservableCollection<ILicenseItemViewModel> LicenseItems { get; set; }

        public ILicenseItemViewModel SelectedItem { get; set; }

        public ICommand NavigateToSelsatiaAppShop { get; }

        public ICommand ImportLicenseFileCommand { get; }

        public ICommand DeleteLicenseFilesCommand { get; }

        private void InitLicenses()
        {
            // Keeps the service's collection instance instead of a copy, so additions and
            // deletions made by the service appear here directly.
            this.LicenseItems = this.licenseService.LicenseItems;
            // The observer is registered with this view model as its host, and every collection
            // change calls ApplyGroupingAndSorting.
            new CollectionObserverFactory().Observe(this.licenseService.LicenseItems).OnChangeDo(this.OnLicenseItemsChanged).Register(this);

            this.ApplyGroupingAndSorting();
        }

        private void OnLicenseItemsChanged(NotifyCollectionChangedEventArgs obj)
        {
            this.ApplyGroupingAndSorting();
        }

        private void ApplyGroupingAndSorting()
        {
            // GetDefaultView returns the one view WPF shares for this collection, so these
            // descriptions affect every binding to LicenseItems; if the view is not a
            // ListCollectionView, nothing is changed.
            var collectionView = CollectionViewSource.GetDefaultView(this.LicenseItems) as ListCollectionView;
            // Clearing before adding keeps repeated calls, made on every collection change, from
            // stacking duplicate group and sort descriptions.
            collectionView?.GroupDescriptions.Clear();
            // Groups by the value of each item's GroupingInfo, so items land in one group only
            // when those values are equal.
            collectionView?.GroupDescriptions.Add(new PropertyGroupDescription("GroupingInfo"));

            collectionView?.SortDescriptions.Clear();
            collectionView?.SortDescriptions.Add(new SortDescription("DeviceModel.EntityName", ListSortDirection.Ascending));
            if (collectionView == null)
            {
                return;
            }

            // Secondary key: within one device name, items are ordered by their own Name.
            collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void ImportLicenseFile()
        {
            // The dialog is created on first use through Lazy and then reused, so the filter,
            // multiselect flag and file name are set again on each import.
            this.openFileDialog.Value.Filter = ImportableLicenseFilesFilter;
            this.openFileDialog.Value.Multiselect = true;
            // Clears the previous selection so it is not preset when the dialog opens again.
            this.openFileDialog.Value.FileName = string.Empty;
            var dialogResult = this.openFileDialog.Value.ShowDialog();
            // ShowDialog returns a nullable bool; cancel (false) and null both leave the license
            // service untouched.
            if (dialogResult == true)
            {
                this.ReadLicenseFile(this.openFileDialog.Value.FileNames);
            }
        }

        private void DeleteLicenseFiles()
        {
            // Lets the service decide which licenses count as unused; this view model updates
            // through the collection observer rather than from a return value.
            this.licenseService.FindAndDeleteUnusedLicenses();
        }

        private void ReadLicenseFile(string[] fileNames)
        {
            var result = this.licenseService.Add(fileNames);
            this.ShowLicenseAddResult(result);
        }

        private void ShowLicenseAddResult(ILicenseAddResult addResult)
        {
            // A null result falls through to default and shows nothing.
            switch (addResult?.Status)
            {
                case LicenseAddResultEnum.Failed:
                    // Messages are joined with newline characters into a single notification;
                    // Aggregate without a seed needs at least one message and throws on an empty
                    // sequence.
                    this.asyncResultNotifier.Notify(addResult.Messages.Aggregate((message, line) => $"{message}\n{line}"), InfoMessageEventLevel.Error);
                    break;
                case LicenseAddResultEnum.Partial:
                    // A partial success is reported only as a warning, while failed and unvalidated
                    // files are reported as errors.
                    this.asyncResultNotifier.Notify(addResult.Messages.Aggregate((message, line) => $"{message}\n{line}"), InfoMessageEventLevel.Warning);
                    break;
                case LicenseAddResultEnum.ValidationFailed:
                    this.asyncResultNotifier.Notify(addResult.Messages.Aggregate((message, line) => $"{message}\n{line}"), InfoMessageEventLevel.Error);
                    break;
                case LicenseAddResultEnum.Success:
                    // Content is enumerated twice, once for Any and once for Count; for three
                    // added licenses, "{count}" becomes "3".
                    if (addResult.Content.Any())
                    {
                        this.asyncResultNotifier.Notify(
                            Resources.LicensesAddedMessage.Replace(LicenseCountIdentifier, addResult.Content.Count().ToString()),
                            InfoMessageEventLevel.Info);
                    }
                    else
                    {
                        this.asyncResultNotifier.Notify(Resources.NoLicensesAddedMessage, InfoMessageEventLevel.Info);
                    }

                    break;
                default:
                    return;
            }
        }
    }
}
