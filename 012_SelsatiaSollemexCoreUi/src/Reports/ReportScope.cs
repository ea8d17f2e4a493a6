namespace Selsatia.Sollemex.Core.Ui.Reports
{
    /// <summary>
    /// The scope of one report creation; services marked with it belong to a report run.
    /// </summary>
    public sealed class ReportScope
    {
    }
}
