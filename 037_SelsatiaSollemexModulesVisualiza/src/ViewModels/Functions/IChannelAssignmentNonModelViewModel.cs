namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    /// <summary>
    /// An entry of the channel assignment list that stands for no channel: a separator or the
    /// manual entry.
    /// </summary>
    public interface IChannelAssignmentNonModelViewModel : IChannelAssignmentViewModel
    {
    }
}
