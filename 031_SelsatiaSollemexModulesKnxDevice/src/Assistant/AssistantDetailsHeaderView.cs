// Plain view written for the build: no XAML of it came with this part. The header above the details of an assistant step.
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
