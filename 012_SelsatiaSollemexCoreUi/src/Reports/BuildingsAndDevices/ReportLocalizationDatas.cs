using Telerik.Reporting.Expressions;
using ReportingResource = Selsatia.Sollemex.Core.Ui.Reports.ReportingResource;
namespace Selsatia.Sollemex.Core.Ui.Reports.BuildingsAndDevices
{
    /// <summary>
    /// Erstellt statische Felder der Schlüssel aus der Sprache-Datei, um diese in den Berichts-Vorlagen nutzen zu
    /// können.
    /// </summary>
    /// <remarks>
    /// Die Felder werden von der Telerik-Software im Berichts-Disign einbezogen, um so auf Daten zu zugreifen. Jeder
    /// Eintrag besitzt das notwendige Format:
    /// <list type="bullet">
    ///   <item>
    ///     <term>Methode</term>
    ///     <description>
    ///     Die Namen der Methoden wird im Berichts-Design wie folgt referenziert: "=Category.Namespace.MethodenName()"
    ///     </description>
    ///   </item>
    ///   <item>
    ///     <term>Category</term>
    ///     <description>
    ///     Gibt den Namen der Kategorie an, wie sie im Berichts-Disign von Telerik vorhanden ist und genutzt wird.
    ///     </description>
    ///   </item>
    ///   <item>
    ///     <term>Namespace</term>
    ///     <description>
    ///     Gibt den Namen des Namespace an, wie sie im Berichts-Disign von Telerik vorhanden ist und genutzt wird.
    ///     </description>
    ///   </item>
    ///   <item>
    ///     <term>Description (optional)</term>
    ///     <description>
    ///     Gibt eine Beschreibung der Methode an.
    ///     </description>
    ///   </item>
    /// </list>
    /// </remarks>
    public static class ReportLocalizationDatas
    {
        /// <summary>
        /// Each method here is called from the report templates as
        /// "=Category.Namespace.MethodName()", so renaming a method or changing its Category or
        /// Namespace breaks every template expression that uses it.
        /// </summary>
        [FunctionAttribute(Category = "BuildingsReportHeader", Namespace = "Resources",
            Description = "BuildingsReportHeader")]
        public static string BuildingsReportHeader()
        {
            // The resource is read on every call, so the heading follows the UI culture that is
            // current when the report is rendered.
            return ReportingResource.ReportBuildingsAndDevices;
        }

        /// <summary>
        /// Category and Description repeat the method name so the function shows up under its own
        /// name in the Telerik expression editor.
        /// </summary>
        [FunctionAttribute(Category = "PropertiesHeader", Namespace = "Resources", Description = "PropertiesHeader")]
        public static string PropertiesHeader()
        {
            return ReportingResource.ReportProperties;
        }

        [FunctionAttribute(Category = "DevicesHeader", Namespace = "Resources", Description = "DevicesHeader")]
        public static string DevicesHeader()
        {
            return ReportingResource.ReportDevices;
        }

        [FunctionAttribute(Category = "DeviceHeader", Namespace = "Resources", Description = "DeviceHeader")]
        public static string DeviceHeader()
        {
            return ReportingResource.ReportDevice;
        }

        /// <summary>
        /// FunctionsHeader returns the visualization text, not a text named after functions;
        /// templates that expect the function wording must use FunctionHeader instead.
        /// </summary>
        [FunctionAttribute(Category = "FunctionsHeader", Namespace = "Resources", Description = "FunctionsHeader")]
        public static string FunctionsHeader()
        {
            return ReportingResource.ReportVisualization;
        }

        [FunctionAttribute(Category = "FunctionHeader", Namespace = "Resources", Description = "FunctionHeader")]
        public static string FunctionHeader()
        {
            return ReportingResource.ReportFunction;
        }

        [FunctionAttribute(Category = "AlarmComponentsHeader", Namespace = "Resources",
            Description = "AlarmComponentsHeader")]
        public static string AlarmComponentsHeader()
        {
            return ReportingResource.ReportAlarmComponents;
        }

        [FunctionAttribute(Category = "AlarmComponentHeader", Namespace = "Resources",
            Description = "AlarmComponentHeader")]
        public static string AlarmComponentHeader()
        {
            return ReportingResource.ReportAlarmComponent;
        }

        [FunctionAttribute(Category = "ComponentsHeader", Namespace = "Resources", Description = "ComponentsHeader")]
        public static string ComponentsHeader()
        {
            return ReportingResource.ReportComponents;
        }

        [FunctionAttribute(Category = "ComponentHeader", Namespace = "Resources", Description = "ComponentHeader")]
        public static string ComponentHeader()
        {
            return ReportingResource.ReportComponent;
        }

        /// <summary>
        /// SecurityArea has no "Header" suffix, unlike the other entries, so template expressions
        /// must use this exact name.
        /// </summary>
        [FunctionAttribute(Category = "SecurityArea", Namespace = "Resources", Description = "SecurityArea")]
        public static string SecurityArea()
        {
            return ReportingResource.ReportSecurityArea;
        }
    }
}
