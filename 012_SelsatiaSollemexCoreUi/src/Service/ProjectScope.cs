namespace Selsatia.Sollemex.Core.Ui.Service
{
    /// <summary>
    /// The scope of one open project; services marked with it belong to that project.
    /// </summary>
    public sealed class ProjectScope
    {
    }
}
