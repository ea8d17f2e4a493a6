namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    using System;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    using Prism.Regions;

    /// <summary>
    /// Represents the view model of the sidebar to display if a One device is selected.
    /// </summary>
    public interface ISyriTroComponentSidebarViewModel : IGenericSidebarViewModel<IComponentModelBase>, INavigationAware, IDisposable
    {
        /// <summary>
        /// Gets the view model of <see cref="ISlotTableHostView"/>.
        /// </summary>
        ISlotTableHostViewModel SlotTableHost { get; }

        /// <summary>
        /// Gets the order information generated from <see cref="T:System.Collections.Generic.Stack`1" />.
        /// </summary>
        string OrderInformationSingleString { get; }

        /// <summary>
        /// Gets a value indicating whether the component is
        /// connected to the backend and a device certificate
        /// exists for the respective device address.
        /// </summary>
        bool HasCertificate { get; }

        /// <summary>
        /// Gets or sets the written device certificate for the rf device.
        /// </summary>
        string DeviceCertificate { get; set; }

        /// <summary>
        /// Gets the command that is executed to save the device certificate.
        /// </summary>
        ICommand SaveDeviceCertificateCommand { get; }

        /// <summary>
        /// Gets a value indicating whether the watermark
        /// should be shown in the designer.
        /// </summary>
        bool ShowWatermark { get; }

        /// <summary>
        /// Gets the path contains the image that should be shown in the middle of the device designer.
        /// </summary>
        string ImagePath { get; }

        /// <summary>
        /// Gets the validation rule that is checked for the device certificate.
        /// <see cref="RfDevice.ValidateCertificate"/>
        /// </summary>
        Func<string, string> DeviceCertificateValidation { get; }

        #region InstallerNotes

        /// <summary>
        /// Gets the command that is invoked when clicking the V-icon.
        /// </summary>
        ICommand SaveInstallerNodesCommand { get; }

        /// <summary>
        /// Gets the command to invoke the view for scanning a QR code (mobile phone camera feed).
        /// </summary>
        ICommand OpenScanViewCommand { get; }

        /// <summary>
        /// Gets or sets the installer notes.
        /// </summary>
        string InstallerNotes { get; set; }

        /// <summary>
        /// Gets the URI of the hyperlink to the German online help for certificates.
        /// </summary>
        string CertificateInfoHyperlinkTarget { get; }
        #endregion InstallerNotes
    }
}
