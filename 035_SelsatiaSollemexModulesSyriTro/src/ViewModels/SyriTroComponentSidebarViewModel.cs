/*
 * Backs the sidebar for a single SyriTro component: it keeps an editable local copy of the
 * component's installer notes, edits and validates the device certificate, and shows order
 * information, a lazily resolved image path and a slot table. Edits to notes and certificate only
 * reach the model when the matching save command runs, and each save goes through a repository
 * that is opened for that one write. Property observers push changes made to the model back into
 * the view model. The constructor must compute HasCertificate before InitDeviceCertificate runs,
 * because that method returns early when no certificate parameter exists.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.NotTranslatedResources;
using log4net;
using System.Windows.Input;
using Selsatia.Sollemex.Resources;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    public class SyriTroComponentSidebarViewModel : GenericSidebarViewModel<IComponentModelBase>, ISyriTroComponentSidebarViewModel
    {
        /// <summary>
        /// Notes up to and including 280 characters pass validation, and 281 or more produce an
        /// error.
        /// </summary>
        private const int MaxNotesLength = 280;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SyriTroComponentSidebarViewModel));

        private readonly ISyriTroCertificateParameterProvider certificateParameterProvider;
        private readonly IViewController viewController;
        private readonly IScanSessionService scanSessionService;
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The image path is resolved from Model the first time ImagePath is read, not during
        /// construction.
        /// </summary>
        private readonly Lazy<string> imagePath;

        /// <summary>
        /// Holds the working copy of the notes that the UI edits; it can differ from
        /// Model.InstallerNotes until the save command writes it back.
        /// </summary>
        private string installerNotes;

        public SyriTroComponentSidebarViewModel(IComponentModelBase model,
            IPropertyValidator nameValidator, IRepositoryFactory repositoryFactory,
            ILocalizationService localizationService,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>,
                IGenericRenameEntityHandler> genericRenameEntityHandlerCreator,
            Func<ISlotHostModel, ISlotTableHostViewModel> slotTableHostViewModelCreator,
            IComponentOrderInfoProvider componentOrderInfoProvider,
            IImageProvider imageProvider,
            ISyriTroCertificateParameterProvider certificateParameterProvider,
            IViewController viewController,
            IScanSessionService scanSessionService) : base(model, nameValidator, repositoryFactory, localizationService,
            visualizationElementsCollection, setCategoryAndTypeService,
            genericRenameEntityHandlerCreator)
        {
            this.certificateParameterProvider = certificateParameterProvider;
            this.viewController = viewController;
            this.scanSessionService = scanSessionService;

            SaveInstallerNodesCommand = new RelayCommand(arg => ExecuteUpdateInstallerNotes(), false);
            SaveDeviceCertificateCommand = new RelayCommand(arg => SaveDeviceCertificate(), false);
            OpenScanViewCommand = new RelayCommand(arg => OpenScanView(), false);

            // A null provider yields false, so InitDeviceCertificate below skips all certificate
            // setup.
            HasCertificate = certificateParameterProvider?.HasCertificateParameter(model) ?? false;

            installerNotes = model.InstallerNotes;
            this.repositoryFactory = repositoryFactory;
            InitSlotHost(model, slotTableHostViewModelCreator);
            InitDeviceCertificate();
            InitOrderInformation(model, componentOrderInfoProvider);
            imagePath =
                new Lazy<string>(() => imageProvider.GetComponentImagePath(Model));

            InitInstallerNotes();
        }

        public ICommand SaveInstallerNodesCommand { get; }

        public ICommand SaveDeviceCertificateCommand { get; }

        public ICommand OpenScanViewCommand { get; }

        public ISlotTableHostViewModel SlotTableHost { get; private set; }

        public string ImagePath => imagePath.Value;

        public string OrderInformationSingleString { get; set; }

        public bool HasCertificate { get; }

        public string DeviceCertificate
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // The value is trimmed before it is stored and validated, so " abc " is stored as
                // "abc"; null stays null.
                var certificate = value?.Trim();
                Set(certificate);
                ValidateDeviceCertificate(certificate);
            }
        }

        /// <summary>
        /// Exposes validation as a function that returns the notes text the provider reports for a
        /// candidate certificate, and it also refreshes the error state.
        /// </summary>
        public Func<string, string> DeviceCertificateValidation => ValidateDeviceCertificate;

        public string InstallerNotes
        {
            get => installerNotes;
            set
            {
                // Only the local copy changes here; the model is updated by
                // ExecuteUpdateInstallerNotes.
                installerNotes = value;
                ValidateInstallerNotes(value);
                RaisePropertyChanged(nameof(ShowWatermark));
            }
        }

        /// <summary>
        /// True for both null and empty notes.
        /// </summary>
        public bool ShowWatermark => string.IsNullOrEmpty(installerNotes);

        public string CertificateInfoHyperlinkTarget => NotTranslatedResources.Resources.DeviceCredentialsLabelHyperlink;

        /// <summary>
        /// Returning false means Prism does not reuse this instance when the region navigates to it
        /// again.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Leaving the view disposes this view model, so the instance is not usable after
            // navigating away.
            Dispose();
        }

        public override void Dispose()
        {
            base.Dispose();
            SlotTableHost.Dispose();
        }

        protected override void AdditionalChangeNameAction(IRepository repository)
        {
        }

        private void InitInstallerNotes()
        {
            // Whenever Model.InstallerNotes changes, the local copy is overwritten with the model
            // value, which discards any unsaved edit, and both dependent properties are raised.
            PropertyObserverFactory.CreateStatic(Model, () => Model.InstallerNotes, action =>
            {
                installerNotes = Model.InstallerNotes;
                RaisePropertyChanged(nameof(InstallerNotes));
                RaisePropertyChanged(nameof(ShowWatermark));
            }, true).Register(this);
        }

        private void ValidateInstallerNotes(string value)
        {
            // Errors are cleared first so that a value which is valid again drops the earlier
            // error; null notes pass because the length check becomes false.
            ErrorsContainer.ClearErrors(nameof(InstallerNotes));
            if (value?.Length > MaxNotesLength)
            {
                ErrorsContainer.SetErrors(nameof(InstallerNotes),
                    new[] { Resources.Resources.InstallerNotesTooLong });
            }
        }

        private void ExecuteUpdateInstallerNotes()
        {
            // Invalid notes are never saved; the command returns quietly while an error is set.
            if (ErrorsContainer.GetErrors(nameof(InstallerNotes)).Any())
            {
                return;
            }
            // Unchanged notes skip the repository entirely, so no write occurs.
            if (Model.InstallerNotes != installerNotes)
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    Model.InstallerNotes = installerNotes;
                    repository.UpdateAndSave(Model);
                }
            }
        }

        private void InitSlotHost(IComponentModelBase model,
            Func<ISlotHostModel, ISlotTableHostViewModel> slotTableHostViewModelCreator)
        {
            SlotTableHost = slotTableHostViewModelCreator?.Invoke(model);
        }
        
        private void InitOrderInformation(IComponentModelBase model,
            IComponentOrderInfoProvider componentOrderInfoProvider)
        {
            // A null provider gives an empty array, so the joined result is an empty string.
            var orderInformation = componentOrderInfoProvider?.GetOrderInformation(model).ToArray()
                                   ?? Array.Empty<string>();
            // Lines are separated by CRLF, so ["A", "B"] becomes "A\r\nB".
            OrderInformationSingleString = string.Join("\r\n", orderInformation);
        }

        private void InitDeviceCertificate()
        {
            if (!HasCertificate)
            {
                return;
            }

            var certificateModel = GetDeviceCertificateParameterModel();
            // Going through the property setter trims and validates the stored value right away.
            DeviceCertificate = certificateModel.ValueString;
            // Observing the parameter's "Value" lets changes made elsewhere flow into
            // DeviceCertificate.
            PropertyObserverFactory
                .CreateStatic(certificateModel, "Value", DeviceCertificateChanged, false)
                .Register(this);
        }

        private void DeviceCertificateChanged(IParameterModel model)
        {
            var certificate = GetDeviceCertificateParameterModel().ValueString;
            // The comparison avoids setting and validating again when the stored certificate
            // already matches.
            if (DeviceCertificate != certificate)
            {
                DeviceCertificate = certificate;
            }
        }

        private string ValidateDeviceCertificate(string currentCertificate)
        {
            // Clears the previous error before asking the provider, so only the current result is
            // shown.
            ErrorsContainer.ClearErrors<string>(() => DeviceCertificate);
            string notes;
            if (!certificateParameterProvider.IsCertificateValid(Model, currentCertificate, out notes))
            {
                ErrorsContainer.SetErrors<string>(() => DeviceCertificate, new[] { notes });
            }

            // The notes are returned whether or not the certificate is valid; their content
            // depends on the provider.
            return notes;
        }

        private void SaveDeviceCertificate()
        {
            var parameter = GetDeviceCertificateParameterModel();
            // A component without a certificate parameter leaves the command with no effect.
            if (parameter == null)
            {
                return;
            }

            using (var repository = RepositoryFactory.CreateRepository())
            {
                parameter.SetValue(DeviceCertificate);
                repository.Update(Model);
                // The save is recorded under a change-log key together with the component's entity
                // name.
                repository.SaveChanges("ChangeLogAddedComponentCertificate",
                    new LocalizationElement(Model.EntityName, false));
            }
        }

        private void OpenScanView()
        {
            // When no request can be created, no view opens and an error is logged instead.
            var request = scanSessionService.CreateSessionRequest(Model);
            if (request != null)
            {
                viewController.ShowScanView(request, Model);
            }
            else
            {
                Log.Error($"Failed to create scan request dialog for {Model.EntityName}.");
            }
        }

        private IParameterModel GetDeviceCertificateParameterModel()
        {
            return certificateParameterProvider.GetDeviceCertificateParameter(Model);
        }
    }
}
