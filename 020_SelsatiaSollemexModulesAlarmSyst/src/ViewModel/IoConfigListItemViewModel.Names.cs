namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Keeps the list entry's name in step with its device or component.
    /// </summary>
    public partial class IoConfigListItemViewModel
    {
        private void OnModelEntityNameChanged(IEntityModel changedModel)
        {
            this.RaisePropertyChanged(nameof(this.DisplayName));
        }
    }
}
