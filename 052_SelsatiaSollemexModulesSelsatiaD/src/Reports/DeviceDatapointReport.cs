/*
 * Declares the controls of a Telerik report whose layout InitializeComponent builds: each data row
 * puts a list bound to Fields.Left beside a list bound to Fields.Right, under a heading taken from
 * the non-blank Header parameter.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    /// <summary>
    /// Summary description for DeviceDatapointReport.
    /// </summary>
    public partial class DeviceDatapointReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Detail band holding both lists; its formatting rule shades gray the rows where
        /// (RowNumber()+1)%2 equals 0.
        /// </summary>
        private Telerik.Reporting.DetailSection detailTable;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.PictureBox pictureBoxDatapointIcon;
        private Telerik.Reporting.TextBox textBoxReportHeader;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.List listDatapointLeft;
        private Telerik.Reporting.Panel panelNames;
        private Telerik.Reporting.TextBox textBoxDatapointNames;
        private Telerik.Reporting.List listDatapointRight;
        private Telerik.Reporting.Panel panelProperties;
        /// <summary>
        /// Hidden when Value2 is not null, while panelKeyValues is hidden when it is null, so each
        /// item shows one of the two.
        /// </summary>
        private Telerik.Reporting.TextBox textBoxValueOnly;
        private Telerik.Reporting.Panel panelKeyValues;
        /// <summary>
        /// Appends a colon to a non-null Value and indents 8 points when IsGroup is true.
        /// </summary>
        private Telerik.Reporting.TextBox textBoxValueText;
        private Telerik.Reporting.TextBox textBoxValue2;
        private Telerik.Reporting.Panel panel1;
        private Telerik.Reporting.Panel panel2;
        private Telerik.Reporting.TextBox textBox3;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.Panel panel3;
        private Telerik.Reporting.Panel panel4;

        public DeviceDatapointReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }
    }
}
