namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Shows a dialog that informs the user about the deletion of a group address. If other group 
    /// address definition exist, they will be deleted too. In this case a second dialog will be shown.
    /// </summary>
    public interface IDeleteGroupAddressConfirmation
    {
        /// <summary>
        /// Shows a dialog that informs the user about the deletion of a group address. If other group 
        /// address definition exist, they will be deleted too. In this case a second dialog will be shown.
        /// </summary>
        /// <returns>True if the deletion should be performed, otherwise false.</returns>
        bool Execute();

        /// <summary>
        /// Shows a dialog that informs the user about the deletion of a group address. If other group 
        /// address definition exist, they will be deleted too. In this case a second dialog will be shown.
        /// </summary>
        /// <param name="groupAddressModelToDelete">The group address model to delete.</param>
        /// <returns>True if the deletion should be performed, otherwise false.</returns>
        bool Execute(IGroupAddressInformationViewModel groupAddressModelToDelete);
    }
}
