/*
 * Extends IReportSource with a diagram image, the logic page model it belongs to and a string
 * signifier for that page.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using System.Drawing;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Sollemex.LogicModule.Editor.Models;

    public interface IDiagramReportSource : IReportSource
    {
        Image Diagram { get; }

        LogicPageModel LogicPage { get; }

        string LogicPageSignifier { get; }
    }
}
