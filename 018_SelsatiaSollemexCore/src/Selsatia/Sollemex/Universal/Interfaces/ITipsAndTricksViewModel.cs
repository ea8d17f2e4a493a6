namespace Selsatia.Sollemex.Universal.Interfaces {
    /// <summary>
    /// Displays a header and a description, which shows tips and tricks, with a button to show/hide tips
    /// </summary>
    public interface ITipsAndTricksViewModel {

        /// <summary>
        /// The tip text; read-only.
        /// </summary>
        string Text { get; }
        /// <summary>
        /// Declared as RelayCommand rather than ICommand, so implementations are tied to that
        /// concrete command type.
        /// </summary>
        RelayCommand ShowTipsAndTricksCommand { get; }
    }
}
