namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// The no-device dialog whose building view button navigates on to the given device.
    /// </summary>
    public interface INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice : INoDeviceAssignedDialogViewModel
    {
    }
}
