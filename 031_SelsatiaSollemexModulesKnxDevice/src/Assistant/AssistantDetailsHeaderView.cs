// Plainest form of the header above the details of an assistant step (its markup is not in the sources).
namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant
{
    using System.Windows.Controls;

    /// <summary>
    /// Header of the assistant step details (the Assistant*Header regions and "KnxContentHeaderRegion").
    /// </summary>
    public class AssistantDetailsHeaderView : UserControl
    {
    }
}
