/*
 * Renders a logic page's diagram to a PNG and hands it to a report as a GDI+ Image, alongside the
 * page model and header texts. Reading Diagram runs the render through the dispatcher at
 * background priority and then returns the image field, which keeps its earlier value if rendering
 * throws.
 */
namespace Sollemex.LogicModule.Editor.Reports {
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;

    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Helper;

    using Editor.Models;
    using Editor.Properties;
    using Editor.ViewModels;

    using Mindscape.WpfDiagramming;
    using Mindscape.WpfDiagramming.Foundation;

    using Prism.Regions;

    public class DiagramReportSource : IDiagramReportSource, IReportSource {
        private readonly ILogicDiagramViewModel logicDiagramViewModel;

        private readonly LogicPageModel logicPage;

        private Image diagram;

        #region Constructors and Destructors

        public DiagramReportSource(ILogicDiagramViewModel logicDiagramViewModel, LogicPageModel logicPage) {
            this.logicDiagramViewModel = logicDiagramViewModel;
            this.logicPage = logicPage;
        }

        #endregion

        #region Public Properties

        public Image Diagram {
            get {
                // Each read of Diagram starts a new render of the page.
                Dispatch.Action(this.LoadImages, DispatcherPriority.Background, false);
                return this.diagram;
            }
        }

        public LogicPageModel LogicPage { get { return this.logicPage; } }

        public string LogicPageSignifier { get { return Resources.ReportingLogicPageSignifier; } }

        public string ReportHeader { get { return Resources.LogicDiagramReportHeader; } }

        /// <summary>
        /// For example, a page named Main gives the header text, a colon, a space and Main.
        /// </summary>
        public string Bookmark { get { return this.ReportHeader + ": " + this.logicPage.Name; } }

        #endregion

        #region Methods

        private void LoadImages() {
            // The using block disposes the view model once this render ends, even when it fails.
            using (this.logicDiagramViewModel) {
                try {
                    this.logicDiagramViewModel.OnNavigatedTo(null);

                    var surface = new DiagramSurface {
                                                         Diagram = this.logicDiagramViewModel.Diagram, 
                                                         Formatter = Application.Current
                                                             .FindResource("Formatter") as IDiagramFormatter, 
                                                         Zoom = 1
                                                     };

                    // Clears selection so that no node is drawn in its selected state in the
                    // image.
                    foreach (ILogicNodeViewModel node in surface.Diagram.Nodes.OfType<ILogicNodeViewModel>().Where(
                        n => n.IsSelected)) {
                        node.IsSelected = false;
                    }

                    // The stream stays open for the lifetime of the image, as GDI+ requires.
                    var stream = new MemoryStream();
                    DiagramBitmapRenderer.Png.Render(surface, stream);
                    // Rendering leaves the stream position at its end; rewinding lets
                    // Image.FromStream read the PNG from the start.
                    stream.Seek(0, SeekOrigin.Begin);
                    this.diagram = Image.FromStream(stream);
                }
                catch (Exception) { }
            }
        }

        #endregion
    }
}
