// Stand-in for the Telerik WPF report viewer: a plain control holding the report source, zoom mode
// and texts the report preview sets; it renders nothing.
using System.Windows.Controls;
using Telerik.Reporting;

namespace Telerik.ReportViewer.Wpf
{
	public enum ZoomMode
	{
		FullPage,
		PageWidth,
		Percentage
	}

	public class ReportViewer : Control
	{
		public ReportSource ReportSource { get; set; }

		public ZoomMode ZoomMode { get; set; }

		public TextResources TextResources { get; set; } = new TextResources();
	}

	/// <summary>The texts the viewer shows; the report preview sets each one its resources name.</summary>
	public class TextResources
	{
		public string AllFiles { get; set; }

		public string BackToolTip { get; set; }

		public string CancelButtonText { get; set; }

		public string CurrentPageToolTip { get; set; }

		public string Documentation { get; set; }

		public string DocumentMapToolTip { get; set; }

		public string Export { get; set; }

		public string ExportError { get; set; }

		public string ExportingMessage { get; set; }

		public string ExportToolTip { get; set; }

		public string FirstPageToolTip { get; set; }

		public string ForwardToolTip { get; set; }

		public string Generating { get; set; }

		public string InvalidValueForParameter { get; set; }

		public string LabelOf { get; set; }

		public string LastPageToolTip { get; set; }

		public string LoadingPageMessage { get; set; }

		public string NextPageToolTip { get; set; }

		public string NoPageToDisplay { get; set; }

		public string NoReportError { get; set; }

		public string Options { get; set; }

		public string PageNumberGreaterThanRangeError { get; set; }

		public string PageNumberLessThanRangeError { get; set; }

		public string PageSetupToolTip { get; set; }

		public string ParametersToolTip { get; set; }

		public string PreviewButtonText { get; set; }

		public string PreviousPageToolTip { get; set; }

		public string Print { get; set; }

		public string PrintPreviewToolTip { get; set; }

		public string PrintToolTip { get; set; }

		public string ProcessingReportMessage { get; set; }

		public string RefreshToolTip { get; set; }

		public string ReportParametersAreaValidationError { get; set; }

		public string ReportParametersNullText { get; set; }

		public string ReportParametersSelectAllText { get; set; }

		public string ReportParametersValidationError { get; set; }

		public string StopToolTip { get; set; }

		public string TotalPagesToolTip { get; set; }

		public string UpdatingParametersMessage { get; set; }

		public string ZoomToolTip { get; set; }

		public string ZoomToPageWidth { get; set; }

		public string ZoomToWholePage { get; set; }
	}
}
