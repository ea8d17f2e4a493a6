/*
 * Hosts the Telerik WPF report viewer for the reporting view model. The constructor binds the
 * incarnator as data context, fills the viewer's texts from a resource table, and subscribes to
 * the generate-documentation command, so each execution of that command shows the view model's
 * current main report.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Telerik.Reporting;
using Telerik.ReportViewer.Wpf;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
   /// <summary>
   /// Interaction logic for ReportPreview.xaml
   /// </summary>
   public partial class ReportPreview : UserControl
   {
       private readonly ReportingViewModelIncarnator reportViewModelIncarnator;

       public ReportPreview(ReportingViewModelIncarnator reportViewModelIncarnator, IRegionResetter regionResetter)
       {
           this.reportViewModelIncarnator = reportViewModelIncarnator;
           DataContext = this.reportViewModelIncarnator;
           // The data context is set before InitializeComponent, so bindings created while the
           // XAML loads resolve against the incarnator.
           InitializeComponent();
           SetTextResourcesForReportPreviewer();
           this.reportViewModelIncarnator.ViewModel.GenerateDocumentationCommand.CommandWasExecuted += GenerateDocumentationCommandCommandWasExecuted;
           regionResetter.AddUndisposableControl(this);
       }

       private void SetTextResourcesForReportPreviewer()
       {
           var newTextResources = System.Activator.CreateInstance(typeof(TextResources), null) as TextResources;
           foreach (var propertyInfo in typeof(TextResources).GetProperties())
           {
               // Properties with no resource string of the same name keep the default value of the
               // new TextResources.
               string resourceString = Resource_ReportViewer.ResourceManager.GetString(propertyInfo.Name);
               if (resourceString != null)
               {
                   propertyInfo.SetValue(newTextResources, resourceString);
               }
           }
           ReportViewer.TextResources = newTextResources;
       }


       private void GenerateDocumentationCommandCommandWasExecuted(object sender, System.EventArgs args)
       {
           // MainReport is read when the event fires, so the viewer shows whatever report the
           // command has just produced.
           var instanceReportSource = new InstanceReportSource
           {
               ReportDocument = this.reportViewModelIncarnator.ViewModel.MainReport
           };
           ReportViewer.ReportSource = instanceReportSource;
       }
   }
}
