namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    /// The view models of a project's change log items.
    /// </summary>
    public interface IChangeLogItemViewModelCollection : IViewModelCollection<IChangeLogItemViewModel>
    {
    }
}
