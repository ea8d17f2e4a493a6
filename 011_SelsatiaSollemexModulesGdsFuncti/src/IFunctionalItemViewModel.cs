namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    using System.Windows.Input;

    /// <summary>
    /// Common members of items shown in the functional channel tree.
    /// </summary>
    public interface IFunctionalItemViewModel
    {
        string Name { get; }

        string DisplayName { get; set; }

        ICommand DeleteCommand { get; }

        /// <summary>
        /// Text for the add action, paired with CanAdd.
        /// </summary>
        string AddCommandString { get; }

        bool CanAdd { get; }

        string AutomationId { get; }

        void UpdateDetailView();
    }
}
