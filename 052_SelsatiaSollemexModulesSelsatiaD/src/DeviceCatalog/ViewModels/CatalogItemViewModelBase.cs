/*
 * Base view model for catalog entries: derived classes set the visibility and product name, and
 * every entry shows the same device icon.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using System.Windows;
    using System.Windows.Media;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public class CatalogItemViewModelBase : ICatalogItemViewModel
    {
        #region Public Properties

        public bool IsVisible { get; protected set; }

        public DrawingBrush Icon
        {
            get
            {
                // Looked up from the main window's resources on every read; the result is null
                // when the key is missing or the resource is not a DrawingBrush.
                return Application.Current.MainWindow.TryFindResource("SelsatiaIconDeviceKnxADevice") as DrawingBrush;
            }
        }

        public string ProductName
        {
            get;
            protected set;
        }

        #endregion
    }
}
