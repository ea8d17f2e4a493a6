namespace Selsatia.Sollemex.Core.EndUserDoc.Report {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources_EndUserReport {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources_EndUserReport() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selsatia.Sollemex.Core.EndUserDoc.Report.Resources_EndUserReport", typeof(Resources_EndUserReport).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string EndUserReportDocumentName {
            get {
                return ResourceManager.GetString("EndUserReportDocumentName", resourceCulture);
            }
        }

        public static string EndUserReportProjectNameText {
            get {
                return ResourceManager.GetString("EndUserReportProjectNameText", resourceCulture);
            }
        }

        public static string SavePdfTitleHeader {
            get {
                return ResourceManager.GetString("SavePdfTitleHeader", resourceCulture);
            }
        }
    }
}
