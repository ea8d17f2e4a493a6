/*
 * Holds the data for one device group of the logic report: LogicReport groups rows by DeviceName
 * and binds LogicPages to a subreport through LogicModuleReportService. Each InLogicReportSource
 * is one logic page, with its name, its node rows and a bitmap of its diagram. The bitmap is built
 * by LoadImages, which the constructor passes to Dispatch.Action. Diagram therefore stays null
 * until that action has run, and it also stays null if rendering fails.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Helper;

    using Sollemex.LogicModule.Editor.ViewModels;

    using Mindscape.WpfDiagramming;

    public class LogicReportSource
    {
        public string DeviceName { get; set; }

        public IEnumerable<InLogicReportSource> LogicPages { get; set; }

        public class InLogicReportSource
        {
            private readonly ILogicDiagramViewModel logicDiagramViewModel;

            public InLogicReportSource(ILogicDiagramViewModel logicDiagramViewModel, string logicalPageName, IEnumerable<NodeModelReportSource> logicNodes)
            {
                this.logicDiagramViewModel = logicDiagramViewModel;
                this.LogicPageName = logicalPageName;
                this.LogicNodes = logicNodes;

                // LoadImages goes through Dispatch.Action at Background dispatcher priority.
                // Diagram is set only after LoadImages has finished without error.
                Dispatch.Action(this.LoadImages, System.Windows.Threading.DispatcherPriority.Background, false);
            }

            public string LogicPageName { get; }

            public System.Drawing.Image Diagram { get; private set; }

            public IEnumerable<NodeModelReportSource> LogicNodes { get; }

            private void LoadImages()
            {
                // The using block disposes the view model after rendering, whether or not
                // rendering succeeds. The page object takes ownership of it, so callers must not
                // reuse it.
                using (this.logicDiagramViewModel)
                {
                    // Any exception from navigation, resource lookup or rendering is swallowed,
                    // which leaves Diagram null.
                    try
                    {
                        this.logicDiagramViewModel.OnNavigatedTo(null);
                        var diagramSurface = new DiagramSurface() { Diagram = this.logicDiagramViewModel.Diagram, Formatter = global::System.Windows.Application.Current.FindResource("Formatter") as Mindscape.WpfDiagramming.Foundation.IDiagramFormatter, Zoom = 1.0 };
                        // Selection is cleared so that selected nodes do not appear highlighted in
                        // the printed image.
                        foreach (var node in diagramSurface.Diagram.Nodes.OfType<ILogicNodeViewModel>().Where(n => n.IsSelected))
                        {
                            node.IsSelected = false;
                        }

                        using (var memorystream = new System.IO.MemoryStream())
                        {
                            DiagramBitmapRenderer.Png.Render(diagramSurface, memorystream);
                            // The stream is rewound because Image.FromStream reads from the
                            // current position, and rendering leaves that position at the end.
                            memorystream.Seek(0, System.IO.SeekOrigin.Begin);
                            using (var streamImage = System.Drawing.Image.FromStream(memorystream))
                            {
                                // Copying into a new Bitmap gives an image that no longer depends
                                // on the memory stream. GDI+ images need their source stream to
                                // stay open, and this stream is disposed right after the copy.
                                this.Diagram = new System.Drawing.Bitmap(streamImage);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
