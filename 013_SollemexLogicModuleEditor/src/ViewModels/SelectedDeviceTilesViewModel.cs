namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <summary>
    /// Represents the selected device tiles.
    /// </summary>
    public sealed class SelectedDeviceTilesViewModel : NotifyBindableBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedDeviceTilesViewModel"/> class.
        /// </summary>
        public SelectedDeviceTilesViewModel()
        {
        }

        #endregion
    }
}
