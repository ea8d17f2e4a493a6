/*
 * Lays out a Telerik report of remote-access details on A4: a header row with the required Header
 * parameter as its headline and an embedded PNG icon, then a detail section bound to data fields.
 * The detail stacks three top-docked groups: secure device access, portal and VPN server. Each
 * group is hidden when its status flag field is false.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;
    
    
    /// <summary>
    /// Summary description for RemoteAccessReport.
    /// </summary>
    public class RemoteAccessReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Holds panel4, which stacks the three groups. Each group and each of its text boxes
        /// carries its own copy of the hide rule, so a text box added to a group needs that rule as
        /// well.
        /// </summary>
        private DetailSection detail;
        /// <summary>
        /// Its headline reads Parameters.Header, which cannot be left blank.
        /// </summary>
        private ReportHeaderSection reportHeaderSection;
        private Panel panelValueLeft;
        private List listLeft;
        private Panel panelValueRight;
        private List listRight;
        private PictureBox pictureBoxReportIcon;
        private TextBox textBoxReportHeader;
        private Panel panel4;
        private Panel panel1;
        private TextBox secureDeviceAccessLabel;
        private TextBox sdaDeviceNameLabel;
        private TextBox sdaAuthorizationkeyLabel;
        private TextBox SdaDeviceName;
        private TextBox sdaAuthorizationKey;
        private Panel panel3;
        private TextBox textBoxHostnameLabel;
        private TextBox textBoxPortalPasswordValue;
        private TextBox textBoxPortalPasswordLabel;
        private TextBox textBoxPortalHostNameValue;
        private TextBox textBoxPortalHeader;
        private Panel vpnServerpanel;
        private TextBox vpnInstallerPortLabel;
        private TextBox VpnUserPort;
        private TextBox vpnUserPortLabel;
        private TextBox vpnInstallerPort;
        private TextBox vpnServerLabel;
        private TextBox vpnServerNameLabel;
        /// <summary>
        /// Hidden when VpnStatusBool is false and also when PortalStatusBool is true. With both
        /// flags true, the VPN group shows only its header and the two ports.
        /// </summary>
        private TextBox VpnServerName;

        public RemoteAccessReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support - 
        /// do not modify the following code.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule5 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule6 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule7 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule8 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule9 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule10 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule11 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule12 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule13 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule14 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule15 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule16 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule17 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule18 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule19 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule20 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule21 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule22 = new Telerik.Reporting.Drawing.FormattingRule();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteAccessReport));
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.detail = new Telerik.Reporting.DetailSection();
            this.panel4 = new Telerik.Reporting.Panel();
            this.panel1 = new Telerik.Reporting.Panel();
            this.secureDeviceAccessLabel = new Telerik.Reporting.TextBox();
            this.sdaDeviceNameLabel = new Telerik.Reporting.TextBox();
            this.sdaAuthorizationkeyLabel = new Telerik.Reporting.TextBox();
            this.SdaDeviceName = new Telerik.Reporting.TextBox();
            this.sdaAuthorizationKey = new Telerik.Reporting.TextBox();
            this.panel3 = new Telerik.Reporting.Panel();
            this.textBoxHostnameLabel = new Telerik.Reporting.TextBox();
            this.textBoxPortalPasswordValue = new Telerik.Reporting.TextBox();
            this.textBoxPortalPasswordLabel = new Telerik.Reporting.TextBox();
            this.textBoxPortalHostNameValue = new Telerik.Reporting.TextBox();
            this.textBoxPortalHeader = new Telerik.Reporting.TextBox();
            this.vpnServerpanel = new Telerik.Reporting.Panel();
            this.vpnInstallerPortLabel = new Telerik.Reporting.TextBox();
            this.VpnUserPort = new Telerik.Reporting.TextBox();
            this.vpnUserPortLabel = new Telerik.Reporting.TextBox();
            this.vpnInstallerPort = new Telerik.Reporting.TextBox();
            this.vpnServerLabel = new Telerik.Reporting.TextBox();
            this.vpnServerNameLabel = new Telerik.Reporting.TextBox();
            this.VpnServerName = new Telerik.Reporting.TextBox();
            this.panelValueLeft = new Telerik.Reporting.Panel();
            this.listLeft = new Telerik.Reporting.List();
            this.panelValueRight = new Telerik.Reporting.Panel();
            this.listRight = new Telerik.Reporting.List();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.pictureBoxReportIcon = new Telerik.Reporting.PictureBox();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(3.861750841140747D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel4});
            this.detail.Name = "detail";
            this.detail.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(6D);
            // 
            // panel4
            // 
            this.panel4.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel1,
            this.panel3,
            this.vpnServerpanel});
            this.panel4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0015056143747642636D), Telerik.Reporting.Drawing.Unit.Cm(0.00010039222979685292D));
            this.panel4.Name = "panel4";
            this.panel4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.719436645507812D), Telerik.Reporting.Drawing.Unit.Cm(3.8616504669189453D));
            // 
            // panel1
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule1.Style.Visible = false;
            this.panel1.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.panel1.Docking = Telerik.Reporting.DockingStyle.Top;
            this.panel1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.secureDeviceAccessLabel,
            this.sdaDeviceNameLabel,
            this.sdaAuthorizationkeyLabel,
            this.SdaDeviceName,
            this.sdaAuthorizationKey});
            this.panel1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panel1.Name = "panel1";
            this.panel1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.719436645507812D), Telerik.Reporting.Drawing.Unit.Cm(1.1000001430511475D));
            // 
            // secureDeviceAccessLabel
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule2.Style.Visible = false;
            this.secureDeviceAccessLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.secureDeviceAccessLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00040156891918741167D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.secureDeviceAccessLabel.Name = "secureDeviceAccessLabel";
            this.secureDeviceAccessLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.25D));
            this.secureDeviceAccessLabel.StyleName = "SelsatiaTextBoxDefault";
            this.secureDeviceAccessLabel.Style.Font.Bold = true;
            this.secureDeviceAccessLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.secureDeviceAccessLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.secureDeviceAccessLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.secureDeviceAccessLabel.Value = "=fields.SecureDeviceAccessLabel";
            // 
            // sdaDeviceNameLabel
            // 
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule3.Style.Visible = false;
            this.sdaDeviceNameLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3});
            this.sdaDeviceNameLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00040156891918741167D), Telerik.Reporting.Drawing.Unit.Cm(0.4763500988483429D));
            this.sdaDeviceNameLabel.Name = "sdaDeviceNameLabel";
            this.sdaDeviceNameLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.sdaDeviceNameLabel.StyleName = "SelsatiaTextBoxDefault";
            this.sdaDeviceNameLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.sdaDeviceNameLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.sdaDeviceNameLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.sdaDeviceNameLabel.Value = "=fields.SdaDeviceNameLabel";
            // 
            // sdaAuthorizationkeyLabel
            // 
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule4.Style.Visible = false;
            this.sdaAuthorizationkeyLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.sdaAuthorizationkeyLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00040156891918741167D), Telerik.Reporting.Drawing.Unit.Cm(0.7938501238822937D));
            this.sdaAuthorizationkeyLabel.Name = "sdaAuthorizationkeyLabel";
            this.sdaAuthorizationkeyLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.sdaAuthorizationkeyLabel.StyleName = "SelsatiaTextBoxDefault";
            this.sdaAuthorizationkeyLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.sdaAuthorizationkeyLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.sdaAuthorizationkeyLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.sdaAuthorizationkeyLabel.Value = "=fields.SdaAuthenticationKeyLabel";
            // 
            // SdaDeviceName
            // 
            this.SdaDeviceName.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule5.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule5.Style.Visible = false;
            this.SdaDeviceName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule5});
            this.SdaDeviceName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.981089115142822D), Telerik.Reporting.Drawing.Unit.Cm(0.4763500988483429D));
            this.SdaDeviceName.Name = "SdaDeviceName";
            this.SdaDeviceName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.SdaDeviceName.StyleName = "SelsatiaTextBoxDefault";
            this.SdaDeviceName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.SdaDeviceName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.SdaDeviceName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.SdaDeviceName.Value = "=fields.SdaDeviceName";
            // 
            // sdaAuthorizationKey
            // 
            this.sdaAuthorizationKey.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule6.Filters.Add(new Telerik.Reporting.Filter("=Fields.SdaStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule6.Style.Visible = false;
            this.sdaAuthorizationKey.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule6});
            this.sdaAuthorizationKey.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.981089115142822D), Telerik.Reporting.Drawing.Unit.Cm(0.7938501238822937D));
            this.sdaAuthorizationKey.Name = "sdaAuthorizationKey";
            this.sdaAuthorizationKey.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.sdaAuthorizationKey.StyleName = "SelsatiaTextBoxDefault";
            this.sdaAuthorizationKey.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.sdaAuthorizationKey.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.sdaAuthorizationKey.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.sdaAuthorizationKey.Value = "=fields.SdaAuthenticationKey";
            // 
            // panel3
            // 
            formattingRule7.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule7.Style.Visible = false;
            this.panel3.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule7});
            this.panel3.Docking = Telerik.Reporting.DockingStyle.Top;
            this.panel3.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxHostnameLabel,
            this.textBoxPortalPasswordValue,
            this.textBoxPortalPasswordLabel,
            this.textBoxPortalHostNameValue,
            this.textBoxPortalHeader});
            this.panel3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(1.1000001430511475D));
            this.panel3.Name = "panel3";
            this.panel3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.719436645507812D), Telerik.Reporting.Drawing.Unit.Cm(1.3503003120422363D));
            // 
            // textBoxHostnameLabel
            // 
            formattingRule8.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule8.Style.Visible = false;
            this.textBoxHostnameLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule8});
            this.textBoxHostnameLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxHostnameLabel.Name = "textBoxHostnameLabel";
            this.textBoxHostnameLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.textBoxHostnameLabel.StyleName = "SelsatiaTextBoxDefault";
            this.textBoxHostnameLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxHostnameLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBoxHostnameLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxHostnameLabel.Value = "=fields.HostnameLabel";
            // 
            // textBoxPortalPasswordValue
            // 
            this.textBoxPortalPasswordValue.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule9.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule9.Style.Visible = false;
            this.textBoxPortalPasswordValue.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule9});
            this.textBoxPortalPasswordValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.9900007247924805D), Telerik.Reporting.Drawing.Unit.Cm(0.8002004027366638D));
            this.textBoxPortalPasswordValue.Name = "textBoxPortalPasswordValue";
            this.textBoxPortalPasswordValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.textBoxPortalPasswordValue.StyleName = "SelsatiaTextBoxDefault";
            this.textBoxPortalPasswordValue.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPortalPasswordValue.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBoxPortalPasswordValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPortalPasswordValue.Value = "=fields.PortalPassword";
            // 
            // textBoxPortalPasswordLabel
            // 
            formattingRule10.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule10.Style.Visible = false;
            this.textBoxPortalPasswordLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule10});
            this.textBoxPortalPasswordLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0009027226478792727D), Telerik.Reporting.Drawing.Unit.Cm(0.8002004027366638D));
            this.textBoxPortalPasswordLabel.Name = "textBoxPortalPasswordLabel";
            this.textBoxPortalPasswordLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.textBoxPortalPasswordLabel.StyleName = "SelsatiaTextBoxDefault";
            this.textBoxPortalPasswordLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPortalPasswordLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBoxPortalPasswordLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPortalPasswordLabel.Value = "=fields.PortalPasswordLabel";
            // 
            // textBoxPortalHostNameValue
            // 
            this.textBoxPortalHostNameValue.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule11.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule11.Style.Visible = false;
            this.textBoxPortalHostNameValue.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule11});
            this.textBoxPortalHostNameValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.989999771118164D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxPortalHostNameValue.Name = "textBoxPortalHostNameValue";
            this.textBoxPortalHostNameValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.textBoxPortalHostNameValue.StyleName = "SelsatiaTextBoxDefault";
            this.textBoxPortalHostNameValue.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPortalHostNameValue.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBoxPortalHostNameValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPortalHostNameValue.Value = "=fields.PortalHostName";
            // 
            // textBoxPortalHeader
            // 
            formattingRule12.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule12.Style.Visible = false;
            this.textBoxPortalHeader.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule12});
            this.textBoxPortalHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0009027226478792727D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxPortalHeader.Name = "textBoxPortalHeader";
            this.textBoxPortalHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.25D));
            this.textBoxPortalHeader.StyleName = "SelsatiaTextBoxDefault";
            this.textBoxPortalHeader.Style.Font.Bold = true;
            this.textBoxPortalHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxPortalHeader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBoxPortalHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPortalHeader.Value = "=fields.SelsatiaPortalLabel";
            // 
            // vpnServerpanel
            // 
            formattingRule13.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule13.Style.Visible = false;
            this.vpnServerpanel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule13});
            this.vpnServerpanel.Docking = Telerik.Reporting.DockingStyle.Top;
            this.vpnServerpanel.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.vpnInstallerPortLabel,
            this.VpnUserPort,
            this.vpnUserPortLabel,
            this.vpnInstallerPort,
            this.vpnServerLabel,
            this.vpnServerNameLabel,
            this.VpnServerName});
            this.vpnServerpanel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(2.450300455093384D));
            this.vpnServerpanel.Name = "vpnServerpanel";
            this.vpnServerpanel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.719436645507812D), Telerik.Reporting.Drawing.Unit.Cm(1.411350131034851D));
            this.vpnServerpanel.Style.Visible = true;
            // 
            // vpnInstallerPortLabel
            // 
            formattingRule14.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule14.Style.Visible = false;
            this.vpnInstallerPortLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule14});
            this.vpnInstallerPortLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.8002004027366638D));
            this.vpnInstallerPortLabel.Name = "vpnInstallerPortLabel";
            this.vpnInstallerPortLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.vpnInstallerPortLabel.StyleName = "SelsatiaTextBoxDefault";
            this.vpnInstallerPortLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.vpnInstallerPortLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.vpnInstallerPortLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.vpnInstallerPortLabel.Value = "=fields.VpnInstallerPortLabel";
            // 
            // VpnUserPort
            // 
            this.VpnUserPort.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule15.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule15.Style.Visible = false;
            this.VpnUserPort.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule15});
            this.VpnUserPort.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.980000019073486D), Telerik.Reporting.Drawing.Unit.Cm(1.1113500595092773D));
            this.VpnUserPort.Name = "VpnUserPort";
            this.VpnUserPort.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.VpnUserPort.StyleName = "SelsatiaTextBoxDefault";
            this.VpnUserPort.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.VpnUserPort.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.VpnUserPort.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.VpnUserPort.Value = "=fields.VpnUserPort";
            // 
            // vpnUserPortLabel
            // 
            formattingRule16.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule16.Style.Visible = false;
            this.vpnUserPortLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule16});
            this.vpnUserPortLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(1.1113500595092773D));
            this.vpnUserPortLabel.Name = "vpnUserPortLabel";
            this.vpnUserPortLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.vpnUserPortLabel.StyleName = "SelsatiaTextBoxDefault";
            this.vpnUserPortLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.vpnUserPortLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.vpnUserPortLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.vpnUserPortLabel.Value = "=fields.VpnUserPortLabel";
            // 
            // vpnInstallerPort
            // 
            this.vpnInstallerPort.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule17.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule17.Style.Visible = false;
            this.vpnInstallerPort.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule17});
            this.vpnInstallerPort.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.980000019073486D), Telerik.Reporting.Drawing.Unit.Cm(0.8002004027366638D));
            this.vpnInstallerPort.Name = "vpnInstallerPort";
            this.vpnInstallerPort.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.vpnInstallerPort.StyleName = "SelsatiaTextBoxDefault";
            this.vpnInstallerPort.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.vpnInstallerPort.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.vpnInstallerPort.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.vpnInstallerPort.Value = "=fields.VpnInstallerPort";
            // 
            // vpnServerLabel
            // 
            formattingRule18.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule18.Style.Visible = false;
            this.vpnServerLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule18});
            this.vpnServerLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.vpnServerLabel.Name = "vpnServerLabel";
            this.vpnServerLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.25D));
            this.vpnServerLabel.StyleName = "SelsatiaTextBoxDefault";
            this.vpnServerLabel.Style.Font.Bold = true;
            this.vpnServerLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.vpnServerLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.vpnServerLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.vpnServerLabel.Value = "=fields.VpnServerLabel";
            // 
            // vpnServerNameLabel
            // 
            formattingRule19.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=true"));
            formattingRule19.Style.Visible = false;
            formattingRule20.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule20.Style.Visible = false;
            this.vpnServerNameLabel.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule19,
            formattingRule20});
            this.vpnServerNameLabel.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.vpnServerNameLabel.Name = "vpnServerNameLabel";
            this.vpnServerNameLabel.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.vpnServerNameLabel.StyleName = "SelsatiaTextBoxDefault";
            this.vpnServerNameLabel.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.vpnServerNameLabel.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.vpnServerNameLabel.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.vpnServerNameLabel.Value = "=fields.VpnServerNameLabel";
            // 
            // VpnServerName
            // 
            this.VpnServerName.Anchoring = Telerik.Reporting.AnchoringStyles.Right;
            formattingRule21.Filters.Add(new Telerik.Reporting.Filter("=Fields.PortalStatusBool", Telerik.Reporting.FilterOperator.Equal, "=true"));
            formattingRule21.Style.Visible = false;
            formattingRule22.Filters.Add(new Telerik.Reporting.Filter("=Fields.VpnStatusBool", Telerik.Reporting.FilterOperator.Equal, "=false"));
            formattingRule22.Style.Visible = false;
            this.VpnServerName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule21,
            formattingRule22});
            this.VpnServerName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.980000019073486D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.VpnServerName.Name = "VpnServerName";
            this.VpnServerName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.30000001192092896D));
            this.VpnServerName.StyleName = "SelsatiaTextBoxDefault";
            this.VpnServerName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.VpnServerName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.VpnServerName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.VpnServerName.Value = "=fields.VpnServerName";
            // 
            // panelValueLeft
            // 
            this.panelValueLeft.Name = "panelValueLeft";
            // 
            // listLeft
            // 
            this.listLeft.Name = "listLeft";
            // 
            // panelValueRight
            // 
            this.panelValueRight.Name = "panelValueRight";
            // 
            // listRight
            // 
            this.listRight.Name = "listRight";
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200998544692993D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBoxReportIcon,
            this.textBoxReportHeader});
            this.reportHeaderSection.Name = "reportHeaderSection";
            this.reportHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // pictureBoxReportIcon
            // 
            this.pictureBoxReportIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.29833221435547D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.pictureBoxReportIcon.MimeType = "image/png";
            this.pictureBoxReportIcon.Name = "pictureBoxReportIcon";
            this.pictureBoxReportIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D));
            this.pictureBoxReportIcon.Value = ((object)(resources.GetObject("pictureBoxReportIcon.Value")));
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00020064989803358912D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.3096981048584D), Telerik.Reporting.Drawing.Unit.Cm(1.4198999404907227D));
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // RemoteAccessReport
            // 
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.detail,
            this.reportHeaderSection});
            this.Name = "RemoteAccessReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(24D), Telerik.Reporting.Drawing.Unit.Mm(0D), Telerik.Reporting.Drawing.Unit.Mm(7D), Telerik.Reporting.Drawing.Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowBlank = false;
            reportParameter1.Name = "Header";
            this.ReportParameters.Add(reportParameter1);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.7209415435791D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
