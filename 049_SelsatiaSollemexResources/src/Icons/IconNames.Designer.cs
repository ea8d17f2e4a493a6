namespace Selsatia.Sollemex.Resources.Icons {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IconNames {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IconNames() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selsatia.Sollemex.Resources.Icons.IconNames", typeof(IconNames).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_1 ähnelt.
        /// </summary>
        public static string Icon_1 {
            get {
                return ResourceManager.GetString("Icon_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_10 ähnelt.
        /// </summary>
        public static string Icon_10 {
            get {
                return ResourceManager.GetString("Icon_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_100 ähnelt.
        /// </summary>
        public static string Icon_100 {
            get {
                return ResourceManager.GetString("Icon_100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_101 ähnelt.
        /// </summary>
        public static string Icon_101 {
            get {
                return ResourceManager.GetString("Icon_101", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_102 ähnelt.
        /// </summary>
        public static string Icon_102 {
            get {
                return ResourceManager.GetString("Icon_102", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_103 ähnelt.
        /// </summary>
        public static string Icon_103 {
            get {
                return ResourceManager.GetString("Icon_103", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_104 ähnelt.
        /// </summary>
        public static string Icon_104 {
            get {
                return ResourceManager.GetString("Icon_104", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_105 ähnelt.
        /// </summary>
        public static string Icon_105 {
            get {
                return ResourceManager.GetString("Icon_105", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_106 ähnelt.
        /// </summary>
        public static string Icon_106 {
            get {
                return ResourceManager.GetString("Icon_106", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_107 ähnelt.
        /// </summary>
        public static string Icon_107 {
            get {
                return ResourceManager.GetString("Icon_107", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_108 ähnelt.
        /// </summary>
        public static string Icon_108 {
            get {
                return ResourceManager.GetString("Icon_108", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_109 ähnelt.
        /// </summary>
        public static string Icon_109 {
            get {
                return ResourceManager.GetString("Icon_109", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_11 ähnelt.
        /// </summary>
        public static string Icon_11 {
            get {
                return ResourceManager.GetString("Icon_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_110 ähnelt.
        /// </summary>
        public static string Icon_110 {
            get {
                return ResourceManager.GetString("Icon_110", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_111 ähnelt.
        /// </summary>
        public static string Icon_111 {
            get {
                return ResourceManager.GetString("Icon_111", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_112 ähnelt.
        /// </summary>
        public static string Icon_112 {
            get {
                return ResourceManager.GetString("Icon_112", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_113 ähnelt.
        /// </summary>
        public static string Icon_113 {
            get {
                return ResourceManager.GetString("Icon_113", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_114 ähnelt.
        /// </summary>
        public static string Icon_114 {
            get {
                return ResourceManager.GetString("Icon_114", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_115 ähnelt.
        /// </summary>
        public static string Icon_115 {
            get {
                return ResourceManager.GetString("Icon_115", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_116 ähnelt.
        /// </summary>
        public static string Icon_116 {
            get {
                return ResourceManager.GetString("Icon_116", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_117 ähnelt.
        /// </summary>
        public static string Icon_117 {
            get {
                return ResourceManager.GetString("Icon_117", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_118 ähnelt.
        /// </summary>
        public static string Icon_118 {
            get {
                return ResourceManager.GetString("Icon_118", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_119 ähnelt.
        /// </summary>
        public static string Icon_119 {
            get {
                return ResourceManager.GetString("Icon_119", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_12 ähnelt.
        /// </summary>
        public static string Icon_12 {
            get {
                return ResourceManager.GetString("Icon_12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_120 ähnelt.
        /// </summary>
        public static string Icon_120 {
            get {
                return ResourceManager.GetString("Icon_120", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_121 ähnelt.
        /// </summary>
        public static string Icon_121 {
            get {
                return ResourceManager.GetString("Icon_121", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_122 ähnelt.
        /// </summary>
        public static string Icon_122 {
            get {
                return ResourceManager.GetString("Icon_122", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_123 ähnelt.
        /// </summary>
        public static string Icon_123 {
            get {
                return ResourceManager.GetString("Icon_123", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_124 ähnelt.
        /// </summary>
        public static string Icon_124 {
            get {
                return ResourceManager.GetString("Icon_124", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_125 ähnelt.
        /// </summary>
        public static string Icon_125 {
            get {
                return ResourceManager.GetString("Icon_125", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_126 ähnelt.
        /// </summary>
        public static string Icon_126 {
            get {
                return ResourceManager.GetString("Icon_126", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_127 ähnelt.
        /// </summary>
        public static string Icon_127 {
            get {
                return ResourceManager.GetString("Icon_127", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_128 ähnelt.
        /// </summary>
        public static string Icon_128 {
            get {
                return ResourceManager.GetString("Icon_128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_129 ähnelt.
        /// </summary>
        public static string Icon_129 {
            get {
                return ResourceManager.GetString("Icon_129", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_13 ähnelt.
        /// </summary>
        public static string Icon_13 {
            get {
                return ResourceManager.GetString("Icon_13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_130 ähnelt.
        /// </summary>
        public static string Icon_130 {
            get {
                return ResourceManager.GetString("Icon_130", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_131 ähnelt.
        /// </summary>
        public static string Icon_131 {
            get {
                return ResourceManager.GetString("Icon_131", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_132 ähnelt.
        /// </summary>
        public static string Icon_132 {
            get {
                return ResourceManager.GetString("Icon_132", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_133 ähnelt.
        /// </summary>
        public static string Icon_133 {
            get {
                return ResourceManager.GetString("Icon_133", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_134 ähnelt.
        /// </summary>
        public static string Icon_134 {
            get {
                return ResourceManager.GetString("Icon_134", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_135 ähnelt.
        /// </summary>
        public static string Icon_135 {
            get {
                return ResourceManager.GetString("Icon_135", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_136 ähnelt.
        /// </summary>
        public static string Icon_136 {
            get {
                return ResourceManager.GetString("Icon_136", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_137 ähnelt.
        /// </summary>
        public static string Icon_137 {
            get {
                return ResourceManager.GetString("Icon_137", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_138 ähnelt.
        /// </summary>
        public static string Icon_138 {
            get {
                return ResourceManager.GetString("Icon_138", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_139 ähnelt.
        /// </summary>
        public static string Icon_139 {
            get {
                return ResourceManager.GetString("Icon_139", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_14 ähnelt.
        /// </summary>
        public static string Icon_14 {
            get {
                return ResourceManager.GetString("Icon_14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_140 ähnelt.
        /// </summary>
        public static string Icon_140 {
            get {
                return ResourceManager.GetString("Icon_140", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_141 ähnelt.
        /// </summary>
        public static string Icon_141 {
            get {
                return ResourceManager.GetString("Icon_141", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_142 ähnelt.
        /// </summary>
        public static string Icon_142 {
            get {
                return ResourceManager.GetString("Icon_142", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_143 ähnelt.
        /// </summary>
        public static string Icon_143 {
            get {
                return ResourceManager.GetString("Icon_143", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_144 ähnelt.
        /// </summary>
        public static string Icon_144 {
            get {
                return ResourceManager.GetString("Icon_144", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_145 ähnelt.
        /// </summary>
        public static string Icon_145 {
            get {
                return ResourceManager.GetString("Icon_145", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_146 ähnelt.
        /// </summary>
        public static string Icon_146 {
            get {
                return ResourceManager.GetString("Icon_146", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_147 ähnelt.
        /// </summary>
        public static string Icon_147 {
            get {
                return ResourceManager.GetString("Icon_147", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_148 ähnelt.
        /// </summary>
        public static string Icon_148 {
            get {
                return ResourceManager.GetString("Icon_148", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_149 ähnelt.
        /// </summary>
        public static string Icon_149 {
            get {
                return ResourceManager.GetString("Icon_149", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_15 ähnelt.
        /// </summary>
        public static string Icon_15 {
            get {
                return ResourceManager.GetString("Icon_15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_150 ähnelt.
        /// </summary>
        public static string Icon_150 {
            get {
                return ResourceManager.GetString("Icon_150", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_151 ähnelt.
        /// </summary>
        public static string Icon_151 {
            get {
                return ResourceManager.GetString("Icon_151", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_152 ähnelt.
        /// </summary>
        public static string Icon_152 {
            get {
                return ResourceManager.GetString("Icon_152", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_153 ähnelt.
        /// </summary>
        public static string Icon_153 {
            get {
                return ResourceManager.GetString("Icon_153", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_154 ähnelt.
        /// </summary>
        public static string Icon_154 {
            get {
                return ResourceManager.GetString("Icon_154", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_155 ähnelt.
        /// </summary>
        public static string Icon_155 {
            get {
                return ResourceManager.GetString("Icon_155", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_156 ähnelt.
        /// </summary>
        public static string Icon_156 {
            get {
                return ResourceManager.GetString("Icon_156", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_157 ähnelt.
        /// </summary>
        public static string Icon_157 {
            get {
                return ResourceManager.GetString("Icon_157", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_158 ähnelt.
        /// </summary>
        public static string Icon_158 {
            get {
                return ResourceManager.GetString("Icon_158", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_159 ähnelt.
        /// </summary>
        public static string Icon_159 {
            get {
                return ResourceManager.GetString("Icon_159", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_16 ähnelt.
        /// </summary>
        public static string Icon_16 {
            get {
                return ResourceManager.GetString("Icon_16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_160 ähnelt.
        /// </summary>
        public static string Icon_160 {
            get {
                return ResourceManager.GetString("Icon_160", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_161 ähnelt.
        /// </summary>
        public static string Icon_161 {
            get {
                return ResourceManager.GetString("Icon_161", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_162 ähnelt.
        /// </summary>
        public static string Icon_162 {
            get {
                return ResourceManager.GetString("Icon_162", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_163 ähnelt.
        /// </summary>
        public static string Icon_163 {
            get {
                return ResourceManager.GetString("Icon_163", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_164 ähnelt.
        /// </summary>
        public static string Icon_164 {
            get {
                return ResourceManager.GetString("Icon_164", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_165 ähnelt.
        /// </summary>
        public static string Icon_165 {
            get {
                return ResourceManager.GetString("Icon_165", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_166 ähnelt.
        /// </summary>
        public static string Icon_166 {
            get {
                return ResourceManager.GetString("Icon_166", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_167 ähnelt.
        /// </summary>
        public static string Icon_167 {
            get {
                return ResourceManager.GetString("Icon_167", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_168 ähnelt.
        /// </summary>
        public static string Icon_168 {
            get {
                return ResourceManager.GetString("Icon_168", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_169 ähnelt.
        /// </summary>
        public static string Icon_169 {
            get {
                return ResourceManager.GetString("Icon_169", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_17 ähnelt.
        /// </summary>
        public static string Icon_17 {
            get {
                return ResourceManager.GetString("Icon_17", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_170 ähnelt.
        /// </summary>
        public static string Icon_170 {
            get {
                return ResourceManager.GetString("Icon_170", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_171 ähnelt.
        /// </summary>
        public static string Icon_171 {
            get {
                return ResourceManager.GetString("Icon_171", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_172 ähnelt.
        /// </summary>
        public static string Icon_172 {
            get {
                return ResourceManager.GetString("Icon_172", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_173 ähnelt.
        /// </summary>
        public static string Icon_173 {
            get {
                return ResourceManager.GetString("Icon_173", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_174 ähnelt.
        /// </summary>
        public static string Icon_174 {
            get {
                return ResourceManager.GetString("Icon_174", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_175 ähnelt.
        /// </summary>
        public static string Icon_175 {
            get {
                return ResourceManager.GetString("Icon_175", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_176 ähnelt.
        /// </summary>
        public static string Icon_176 {
            get {
                return ResourceManager.GetString("Icon_176", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_177 ähnelt.
        /// </summary>
        public static string Icon_177 {
            get {
                return ResourceManager.GetString("Icon_177", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_178 ähnelt.
        /// </summary>
        public static string Icon_178 {
            get {
                return ResourceManager.GetString("Icon_178", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_179 ähnelt.
        /// </summary>
        public static string Icon_179 {
            get {
                return ResourceManager.GetString("Icon_179", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_18 ähnelt.
        /// </summary>
        public static string Icon_18 {
            get {
                return ResourceManager.GetString("Icon_18", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_180 ähnelt.
        /// </summary>
        public static string Icon_180 {
            get {
                return ResourceManager.GetString("Icon_180", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_181 ähnelt.
        /// </summary>
        public static string Icon_181 {
            get {
                return ResourceManager.GetString("Icon_181", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_182 ähnelt.
        /// </summary>
        public static string Icon_182 {
            get {
                return ResourceManager.GetString("Icon_182", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_183 ähnelt.
        /// </summary>
        public static string Icon_183 {
            get {
                return ResourceManager.GetString("Icon_183", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_184 ähnelt.
        /// </summary>
        public static string Icon_184 {
            get {
                return ResourceManager.GetString("Icon_184", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_185 ähnelt.
        /// </summary>
        public static string Icon_185 {
            get {
                return ResourceManager.GetString("Icon_185", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_186 ähnelt.
        /// </summary>
        public static string Icon_186 {
            get {
                return ResourceManager.GetString("Icon_186", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_187 ähnelt.
        /// </summary>
        public static string Icon_187 {
            get {
                return ResourceManager.GetString("Icon_187", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_188 ähnelt.
        /// </summary>
        public static string Icon_188 {
            get {
                return ResourceManager.GetString("Icon_188", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_189 ähnelt.
        /// </summary>
        public static string Icon_189 {
            get {
                return ResourceManager.GetString("Icon_189", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_19 ähnelt.
        /// </summary>
        public static string Icon_19 {
            get {
                return ResourceManager.GetString("Icon_19", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_190 ähnelt.
        /// </summary>
        public static string Icon_190 {
            get {
                return ResourceManager.GetString("Icon_190", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_191 ähnelt.
        /// </summary>
        public static string Icon_191 {
            get {
                return ResourceManager.GetString("Icon_191", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_192 ähnelt.
        /// </summary>
        public static string Icon_192 {
            get {
                return ResourceManager.GetString("Icon_192", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_193 ähnelt.
        /// </summary>
        public static string Icon_193 {
            get {
                return ResourceManager.GetString("Icon_193", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_194 ähnelt.
        /// </summary>
        public static string Icon_194 {
            get {
                return ResourceManager.GetString("Icon_194", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_195 ähnelt.
        /// </summary>
        public static string Icon_195 {
            get {
                return ResourceManager.GetString("Icon_195", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_196 ähnelt.
        /// </summary>
        public static string Icon_196 {
            get {
                return ResourceManager.GetString("Icon_196", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_197 ähnelt.
        /// </summary>
        public static string Icon_197 {
            get {
                return ResourceManager.GetString("Icon_197", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_198 ähnelt.
        /// </summary>
        public static string Icon_198 {
            get {
                return ResourceManager.GetString("Icon_198", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_199 ähnelt.
        /// </summary>
        public static string Icon_199 {
            get {
                return ResourceManager.GetString("Icon_199", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_2 ähnelt.
        /// </summary>
        public static string Icon_2 {
            get {
                return ResourceManager.GetString("Icon_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_20 ähnelt.
        /// </summary>
        public static string Icon_20 {
            get {
                return ResourceManager.GetString("Icon_20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_200 ähnelt.
        /// </summary>
        public static string Icon_200 {
            get {
                return ResourceManager.GetString("Icon_200", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_201 ähnelt.
        /// </summary>
        public static string Icon_201 {
            get {
                return ResourceManager.GetString("Icon_201", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_202 ähnelt.
        /// </summary>
        public static string Icon_202 {
            get {
                return ResourceManager.GetString("Icon_202", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_203 ähnelt.
        /// </summary>
        public static string Icon_203 {
            get {
                return ResourceManager.GetString("Icon_203", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_204 ähnelt.
        /// </summary>
        public static string Icon_204 {
            get {
                return ResourceManager.GetString("Icon_204", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_205 ähnelt.
        /// </summary>
        public static string Icon_205 {
            get {
                return ResourceManager.GetString("Icon_205", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_206 ähnelt.
        /// </summary>
        public static string Icon_206 {
            get {
                return ResourceManager.GetString("Icon_206", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_207 ähnelt.
        /// </summary>
        public static string Icon_207 {
            get {
                return ResourceManager.GetString("Icon_207", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_208 ähnelt.
        /// </summary>
        public static string Icon_208 {
            get {
                return ResourceManager.GetString("Icon_208", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_209 ähnelt.
        /// </summary>
        public static string Icon_209 {
            get {
                return ResourceManager.GetString("Icon_209", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_21 ähnelt.
        /// </summary>
        public static string Icon_21 {
            get {
                return ResourceManager.GetString("Icon_21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_210 ähnelt.
        /// </summary>
        public static string Icon_210 {
            get {
                return ResourceManager.GetString("Icon_210", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_211 ähnelt.
        /// </summary>
        public static string Icon_211 {
            get {
                return ResourceManager.GetString("Icon_211", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_212 ähnelt.
        /// </summary>
        public static string Icon_212 {
            get {
                return ResourceManager.GetString("Icon_212", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_213 ähnelt.
        /// </summary>
        public static string Icon_213 {
            get {
                return ResourceManager.GetString("Icon_213", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_214 ähnelt.
        /// </summary>
        public static string Icon_214 {
            get {
                return ResourceManager.GetString("Icon_214", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_215 ähnelt.
        /// </summary>
        public static string Icon_215 {
            get {
                return ResourceManager.GetString("Icon_215", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_216 ähnelt.
        /// </summary>
        public static string Icon_216 {
            get {
                return ResourceManager.GetString("Icon_216", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_217 ähnelt.
        /// </summary>
        public static string Icon_217 {
            get {
                return ResourceManager.GetString("Icon_217", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_218 ähnelt.
        /// </summary>
        public static string Icon_218 {
            get {
                return ResourceManager.GetString("Icon_218", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_219 ähnelt.
        /// </summary>
        public static string Icon_219 {
            get {
                return ResourceManager.GetString("Icon_219", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_22 ähnelt.
        /// </summary>
        public static string Icon_22 {
            get {
                return ResourceManager.GetString("Icon_22", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_220 ähnelt.
        /// </summary>
        public static string Icon_220 {
            get {
                return ResourceManager.GetString("Icon_220", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_221 ähnelt.
        /// </summary>
        public static string Icon_221 {
            get {
                return ResourceManager.GetString("Icon_221", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_222 ähnelt.
        /// </summary>
        public static string Icon_222 {
            get {
                return ResourceManager.GetString("Icon_222", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_223 ähnelt.
        /// </summary>
        public static string Icon_223 {
            get {
                return ResourceManager.GetString("Icon_223", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_224 ähnelt.
        /// </summary>
        public static string Icon_224 {
            get {
                return ResourceManager.GetString("Icon_224", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_225 ähnelt.
        /// </summary>
        public static string Icon_225 {
            get {
                return ResourceManager.GetString("Icon_225", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_226 ähnelt.
        /// </summary>
        public static string Icon_226 {
            get {
                return ResourceManager.GetString("Icon_226", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_227 ähnelt.
        /// </summary>
        public static string Icon_227 {
            get {
                return ResourceManager.GetString("Icon_227", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_228 ähnelt.
        /// </summary>
        public static string Icon_228 {
            get {
                return ResourceManager.GetString("Icon_228", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_229 ähnelt.
        /// </summary>
        public static string Icon_229 {
            get {
                return ResourceManager.GetString("Icon_229", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_23 ähnelt.
        /// </summary>
        public static string Icon_23 {
            get {
                return ResourceManager.GetString("Icon_23", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_230 ähnelt.
        /// </summary>
        public static string Icon_230 {
            get {
                return ResourceManager.GetString("Icon_230", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_231 ähnelt.
        /// </summary>
        public static string Icon_231 {
            get {
                return ResourceManager.GetString("Icon_231", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_232 ähnelt.
        /// </summary>
        public static string Icon_232 {
            get {
                return ResourceManager.GetString("Icon_232", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_233 ähnelt.
        /// </summary>
        public static string Icon_233 {
            get {
                return ResourceManager.GetString("Icon_233", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_234 ähnelt.
        /// </summary>
        public static string Icon_234 {
            get {
                return ResourceManager.GetString("Icon_234", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_235 ähnelt.
        /// </summary>
        public static string Icon_235 {
            get {
                return ResourceManager.GetString("Icon_235", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_236 ähnelt.
        /// </summary>
        public static string Icon_236 {
            get {
                return ResourceManager.GetString("Icon_236", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_237 ähnelt.
        /// </summary>
        public static string Icon_237 {
            get {
                return ResourceManager.GetString("Icon_237", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_238 ähnelt.
        /// </summary>
        public static string Icon_238 {
            get {
                return ResourceManager.GetString("Icon_238", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_239 ähnelt.
        /// </summary>
        public static string Icon_239 {
            get {
                return ResourceManager.GetString("Icon_239", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_24 ähnelt.
        /// </summary>
        public static string Icon_24 {
            get {
                return ResourceManager.GetString("Icon_24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_240 ähnelt.
        /// </summary>
        public static string Icon_240 {
            get {
                return ResourceManager.GetString("Icon_240", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_241 ähnelt.
        /// </summary>
        public static string Icon_241 {
            get {
                return ResourceManager.GetString("Icon_241", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_242 ähnelt.
        /// </summary>
        public static string Icon_242 {
            get {
                return ResourceManager.GetString("Icon_242", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_243 ähnelt.
        /// </summary>
        public static string Icon_243 {
            get {
                return ResourceManager.GetString("Icon_243", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_244 ähnelt.
        /// </summary>
        public static string Icon_244 {
            get {
                return ResourceManager.GetString("Icon_244", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_245 ähnelt.
        /// </summary>
        public static string Icon_245 {
            get {
                return ResourceManager.GetString("Icon_245", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_246 ähnelt.
        /// </summary>
        public static string Icon_246 {
            get {
                return ResourceManager.GetString("Icon_246", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_247 ähnelt.
        /// </summary>
        public static string Icon_247 {
            get {
                return ResourceManager.GetString("Icon_247", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_248 ähnelt.
        /// </summary>
        public static string Icon_248 {
            get {
                return ResourceManager.GetString("Icon_248", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_249 ähnelt.
        /// </summary>
        public static string Icon_249 {
            get {
                return ResourceManager.GetString("Icon_249", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_25 ähnelt.
        /// </summary>
        public static string Icon_25 {
            get {
                return ResourceManager.GetString("Icon_25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_250 ähnelt.
        /// </summary>
        public static string Icon_250 {
            get {
                return ResourceManager.GetString("Icon_250", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_251 ähnelt.
        /// </summary>
        public static string Icon_251 {
            get {
                return ResourceManager.GetString("Icon_251", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_252 ähnelt.
        /// </summary>
        public static string Icon_252 {
            get {
                return ResourceManager.GetString("Icon_252", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_253 ähnelt.
        /// </summary>
        public static string Icon_253 {
            get {
                return ResourceManager.GetString("Icon_253", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_254 ähnelt.
        /// </summary>
        public static string Icon_254 {
            get {
                return ResourceManager.GetString("Icon_254", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_255 ähnelt.
        /// </summary>
        public static string Icon_255 {
            get {
                return ResourceManager.GetString("Icon_255", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_256 ähnelt.
        /// </summary>
        public static string Icon_256 {
            get {
                return ResourceManager.GetString("Icon_256", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_257 ähnelt.
        /// </summary>
        public static string Icon_257 {
            get {
                return ResourceManager.GetString("Icon_257", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_258 ähnelt.
        /// </summary>
        public static string Icon_258 {
            get {
                return ResourceManager.GetString("Icon_258", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_259 ähnelt.
        /// </summary>
        public static string Icon_259 {
            get {
                return ResourceManager.GetString("Icon_259", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_26 ähnelt.
        /// </summary>
        public static string Icon_26 {
            get {
                return ResourceManager.GetString("Icon_26", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_260 ähnelt.
        /// </summary>
        public static string Icon_260 {
            get {
                return ResourceManager.GetString("Icon_260", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_261 ähnelt.
        /// </summary>
        public static string Icon_261 {
            get {
                return ResourceManager.GetString("Icon_261", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_262 ähnelt.
        /// </summary>
        public static string Icon_262 {
            get {
                return ResourceManager.GetString("Icon_262", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_263 ähnelt.
        /// </summary>
        public static string Icon_263 {
            get {
                return ResourceManager.GetString("Icon_263", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_264 ähnelt.
        /// </summary>
        public static string Icon_264 {
            get {
                return ResourceManager.GetString("Icon_264", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_265 ähnelt.
        /// </summary>
        public static string Icon_265 {
            get {
                return ResourceManager.GetString("Icon_265", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_266 ähnelt.
        /// </summary>
        public static string Icon_266 {
            get {
                return ResourceManager.GetString("Icon_266", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_267 ähnelt.
        /// </summary>
        public static string Icon_267 {
            get {
                return ResourceManager.GetString("Icon_267", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_268 ähnelt.
        /// </summary>
        public static string Icon_268 {
            get {
                return ResourceManager.GetString("Icon_268", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_269 ähnelt.
        /// </summary>
        public static string Icon_269 {
            get {
                return ResourceManager.GetString("Icon_269", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_27 ähnelt.
        /// </summary>
        public static string Icon_27 {
            get {
                return ResourceManager.GetString("Icon_27", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_270 ähnelt.
        /// </summary>
        public static string Icon_270 {
            get {
                return ResourceManager.GetString("Icon_270", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_271 ähnelt.
        /// </summary>
        public static string Icon_271 {
            get {
                return ResourceManager.GetString("Icon_271", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_272 ähnelt.
        /// </summary>
        public static string Icon_272 {
            get {
                return ResourceManager.GetString("Icon_272", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_273 ähnelt.
        /// </summary>
        public static string Icon_273 {
            get {
                return ResourceManager.GetString("Icon_273", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_274 ähnelt.
        /// </summary>
        public static string Icon_274 {
            get {
                return ResourceManager.GetString("Icon_274", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_275 ähnelt.
        /// </summary>
        public static string Icon_275 {
            get {
                return ResourceManager.GetString("Icon_275", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_276 ähnelt.
        /// </summary>
        public static string Icon_276 {
            get {
                return ResourceManager.GetString("Icon_276", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_277 ähnelt.
        /// </summary>
        public static string Icon_277 {
            get {
                return ResourceManager.GetString("Icon_277", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_278 ähnelt.
        /// </summary>
        public static string Icon_278 {
            get {
                return ResourceManager.GetString("Icon_278", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_279 ähnelt.
        /// </summary>
        public static string Icon_279 {
            get {
                return ResourceManager.GetString("Icon_279", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_28 ähnelt.
        /// </summary>
        public static string Icon_28 {
            get {
                return ResourceManager.GetString("Icon_28", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_280 ähnelt.
        /// </summary>
        public static string Icon_280 {
            get {
                return ResourceManager.GetString("Icon_280", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_281 ähnelt.
        /// </summary>
        public static string Icon_281 {
            get {
                return ResourceManager.GetString("Icon_281", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_282 ähnelt.
        /// </summary>
        public static string Icon_282 {
            get {
                return ResourceManager.GetString("Icon_282", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_283 ähnelt.
        /// </summary>
        public static string Icon_283 {
            get {
                return ResourceManager.GetString("Icon_283", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_284 ähnelt.
        /// </summary>
        public static string Icon_284 {
            get {
                return ResourceManager.GetString("Icon_284", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_285 ähnelt.
        /// </summary>
        public static string Icon_285 {
            get {
                return ResourceManager.GetString("Icon_285", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_286 ähnelt.
        /// </summary>
        public static string Icon_286 {
            get {
                return ResourceManager.GetString("Icon_286", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_287 ähnelt.
        /// </summary>
        public static string Icon_287 {
            get {
                return ResourceManager.GetString("Icon_287", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_288 ähnelt.
        /// </summary>
        public static string Icon_288 {
            get {
                return ResourceManager.GetString("Icon_288", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_289 ähnelt.
        /// </summary>
        public static string Icon_289 {
            get {
                return ResourceManager.GetString("Icon_289", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_29 ähnelt.
        /// </summary>
        public static string Icon_29 {
            get {
                return ResourceManager.GetString("Icon_29", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_290 ähnelt.
        /// </summary>
        public static string Icon_290 {
            get {
                return ResourceManager.GetString("Icon_290", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_291 ähnelt.
        /// </summary>
        public static string Icon_291 {
            get {
                return ResourceManager.GetString("Icon_291", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_292 ähnelt.
        /// </summary>
        public static string Icon_292 {
            get {
                return ResourceManager.GetString("Icon_292", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_293 ähnelt.
        /// </summary>
        public static string Icon_293 {
            get {
                return ResourceManager.GetString("Icon_293", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_294 ähnelt.
        /// </summary>
        public static string Icon_294 {
            get {
                return ResourceManager.GetString("Icon_294", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_295 ähnelt.
        /// </summary>
        public static string Icon_295 {
            get {
                return ResourceManager.GetString("Icon_295", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_296 ähnelt.
        /// </summary>
        public static string Icon_296 {
            get {
                return ResourceManager.GetString("Icon_296", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_297 ähnelt.
        /// </summary>
        public static string Icon_297 {
            get {
                return ResourceManager.GetString("Icon_297", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_298 ähnelt.
        /// </summary>
        public static string Icon_298 {
            get {
                return ResourceManager.GetString("Icon_298", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_299 ähnelt.
        /// </summary>
        public static string Icon_299 {
            get {
                return ResourceManager.GetString("Icon_299", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_3 ähnelt.
        /// </summary>
        public static string Icon_3 {
            get {
                return ResourceManager.GetString("Icon_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_30 ähnelt.
        /// </summary>
        public static string Icon_30 {
            get {
                return ResourceManager.GetString("Icon_30", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_300 ähnelt.
        /// </summary>
        public static string Icon_300 {
            get {
                return ResourceManager.GetString("Icon_300", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_303 ähnelt.
        /// </summary>
        public static string Icon_303 {
            get {
                return ResourceManager.GetString("Icon_303", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_304 ähnelt.
        /// </summary>
        public static string Icon_304 {
            get {
                return ResourceManager.GetString("Icon_304", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_305 ähnelt.
        /// </summary>
        public static string Icon_305 {
            get {
                return ResourceManager.GetString("Icon_305", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_306 ähnelt.
        /// </summary>
        public static string Icon_306 {
            get {
                return ResourceManager.GetString("Icon_306", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_307 ähnelt.
        /// </summary>
        public static string Icon_307 {
            get {
                return ResourceManager.GetString("Icon_307", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_308 ähnelt.
        /// </summary>
        public static string Icon_308 {
            get {
                return ResourceManager.GetString("Icon_308", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_309 ähnelt.
        /// </summary>
        public static string Icon_309 {
            get {
                return ResourceManager.GetString("Icon_309", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_31 ähnelt.
        /// </summary>
        public static string Icon_31 {
            get {
                return ResourceManager.GetString("Icon_31", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_310 ähnelt.
        /// </summary>
        public static string Icon_310 {
            get {
                return ResourceManager.GetString("Icon_310", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_311 ähnelt.
        /// </summary>
        public static string Icon_311 {
            get {
                return ResourceManager.GetString("Icon_311", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_312 ähnelt.
        /// </summary>
        public static string Icon_312 {
            get {
                return ResourceManager.GetString("Icon_312", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_313 ähnelt.
        /// </summary>
        public static string Icon_313 {
            get {
                return ResourceManager.GetString("Icon_313", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_314 ähnelt.
        /// </summary>
        public static string Icon_314 {
            get {
                return ResourceManager.GetString("Icon_314", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_315 ähnelt.
        /// </summary>
        public static string Icon_315 {
            get {
                return ResourceManager.GetString("Icon_315", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_316 ähnelt.
        /// </summary>
        public static string Icon_316 {
            get {
                return ResourceManager.GetString("Icon_316", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_317 ähnelt.
        /// </summary>
        public static string Icon_317 {
            get {
                return ResourceManager.GetString("Icon_317", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_318 ähnelt.
        /// </summary>
        public static string Icon_318 {
            get {
                return ResourceManager.GetString("Icon_318", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_319 ähnelt.
        /// </summary>
        public static string Icon_319 {
            get {
                return ResourceManager.GetString("Icon_319", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_32 ähnelt.
        /// </summary>
        public static string Icon_32 {
            get {
                return ResourceManager.GetString("Icon_32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_320 ähnelt.
        /// </summary>
        public static string Icon_320 {
            get {
                return ResourceManager.GetString("Icon_320", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_321 ähnelt.
        /// </summary>
        public static string Icon_321 {
            get {
                return ResourceManager.GetString("Icon_321", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_322 ähnelt.
        /// </summary>
        public static string Icon_322 {
            get {
                return ResourceManager.GetString("Icon_322", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_323 ähnelt.
        /// </summary>
        public static string Icon_323 {
            get {
                return ResourceManager.GetString("Icon_323", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_324 ähnelt.
        /// </summary>
        public static string Icon_324 {
            get {
                return ResourceManager.GetString("Icon_324", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_325 ähnelt.
        /// </summary>
        public static string Icon_325 {
            get {
                return ResourceManager.GetString("Icon_325", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_326 ähnelt.
        /// </summary>
        public static string Icon_326 {
            get {
                return ResourceManager.GetString("Icon_326", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_327 ähnelt.
        /// </summary>
        public static string Icon_327 {
            get {
                return ResourceManager.GetString("Icon_327", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_328 ähnelt.
        /// </summary>
        public static string Icon_328 {
            get {
                return ResourceManager.GetString("Icon_328", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_329 ähnelt.
        /// </summary>
        public static string Icon_329 {
            get {
                return ResourceManager.GetString("Icon_329", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_33 ähnelt.
        /// </summary>
        public static string Icon_33 {
            get {
                return ResourceManager.GetString("Icon_33", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_330 ähnelt.
        /// </summary>
        public static string Icon_330 {
            get {
                return ResourceManager.GetString("Icon_330", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_331 ähnelt.
        /// </summary>
        public static string Icon_331 {
            get {
                return ResourceManager.GetString("Icon_331", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_332 ähnelt.
        /// </summary>
        public static string Icon_332 {
            get {
                return ResourceManager.GetString("Icon_332", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_333 ähnelt.
        /// </summary>
        public static string Icon_333 {
            get {
                return ResourceManager.GetString("Icon_333", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_334 ähnelt.
        /// </summary>
        public static string Icon_334 {
            get {
                return ResourceManager.GetString("Icon_334", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_335 ähnelt.
        /// </summary>
        public static string Icon_335 {
            get {
                return ResourceManager.GetString("Icon_335", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_336 ähnelt.
        /// </summary>
        public static string Icon_336 {
            get {
                return ResourceManager.GetString("Icon_336", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_337 ähnelt.
        /// </summary>
        public static string Icon_337 {
            get {
                return ResourceManager.GetString("Icon_337", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_338 ähnelt.
        /// </summary>
        public static string Icon_338 {
            get {
                return ResourceManager.GetString("Icon_338", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_339 ähnelt.
        /// </summary>
        public static string Icon_339 {
            get {
                return ResourceManager.GetString("Icon_339", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_34 ähnelt.
        /// </summary>
        public static string Icon_34 {
            get {
                return ResourceManager.GetString("Icon_34", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_340 ähnelt.
        /// </summary>
        public static string Icon_340 {
            get {
                return ResourceManager.GetString("Icon_340", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_341 ähnelt.
        /// </summary>
        public static string Icon_341 {
            get {
                return ResourceManager.GetString("Icon_341", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_342 ähnelt.
        /// </summary>
        public static string Icon_342 {
            get {
                return ResourceManager.GetString("Icon_342", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_343 ähnelt.
        /// </summary>
        public static string Icon_343 {
            get {
                return ResourceManager.GetString("Icon_343", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_344 ähnelt.
        /// </summary>
        public static string Icon_344 {
            get {
                return ResourceManager.GetString("Icon_344", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_345 ähnelt.
        /// </summary>
        public static string Icon_345 {
            get {
                return ResourceManager.GetString("Icon_345", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_346 ähnelt.
        /// </summary>
        public static string Icon_346 {
            get {
                return ResourceManager.GetString("Icon_346", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_347 ähnelt.
        /// </summary>
        public static string Icon_347 {
            get {
                return ResourceManager.GetString("Icon_347", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_348 ähnelt.
        /// </summary>
        public static string Icon_348 {
            get {
                return ResourceManager.GetString("Icon_348", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_349 ähnelt.
        /// </summary>
        public static string Icon_349 {
            get {
                return ResourceManager.GetString("Icon_349", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_35 ähnelt.
        /// </summary>
        public static string Icon_35 {
            get {
                return ResourceManager.GetString("Icon_35", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_350 ähnelt.
        /// </summary>
        public static string Icon_350 {
            get {
                return ResourceManager.GetString("Icon_350", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_351 ähnelt.
        /// </summary>
        public static string Icon_351 {
            get {
                return ResourceManager.GetString("Icon_351", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_352 ähnelt.
        /// </summary>
        public static string Icon_352 {
            get {
                return ResourceManager.GetString("Icon_352", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_353 ähnelt.
        /// </summary>
        public static string Icon_353 {
            get {
                return ResourceManager.GetString("Icon_353", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_354 ähnelt.
        /// </summary>
        public static string Icon_354 {
            get {
                return ResourceManager.GetString("Icon_354", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_355 ähnelt.
        /// </summary>
        public static string Icon_355 {
            get {
                return ResourceManager.GetString("Icon_355", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_356 ähnelt.
        /// </summary>
        public static string Icon_356 {
            get {
                return ResourceManager.GetString("Icon_356", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_357 ähnelt.
        /// </summary>
        public static string Icon_357 {
            get {
                return ResourceManager.GetString("Icon_357", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_358 ähnelt.
        /// </summary>
        public static string Icon_358 {
            get {
                return ResourceManager.GetString("Icon_358", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_359 ähnelt.
        /// </summary>
        public static string Icon_359 {
            get {
                return ResourceManager.GetString("Icon_359", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_36 ähnelt.
        /// </summary>
        public static string Icon_36 {
            get {
                return ResourceManager.GetString("Icon_36", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_360 ähnelt.
        /// </summary>
        public static string Icon_360 {
            get {
                return ResourceManager.GetString("Icon_360", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_361 ähnelt.
        /// </summary>
        public static string Icon_361 {
            get {
                return ResourceManager.GetString("Icon_361", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_362 ähnelt.
        /// </summary>
        public static string Icon_362 {
            get {
                return ResourceManager.GetString("Icon_362", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_363 ähnelt.
        /// </summary>
        public static string Icon_363 {
            get {
                return ResourceManager.GetString("Icon_363", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_364 ähnelt.
        /// </summary>
        public static string Icon_364 {
            get {
                return ResourceManager.GetString("Icon_364", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_365 ähnelt.
        /// </summary>
        public static string Icon_365 {
            get {
                return ResourceManager.GetString("Icon_365", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_366 ähnelt.
        /// </summary>
        public static string Icon_366 {
            get {
                return ResourceManager.GetString("Icon_366", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_367 ähnelt.
        /// </summary>
        public static string Icon_367 {
            get {
                return ResourceManager.GetString("Icon_367", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_368 ähnelt.
        /// </summary>
        public static string Icon_368 {
            get {
                return ResourceManager.GetString("Icon_368", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_369 ähnelt.
        /// </summary>
        public static string Icon_369 {
            get {
                return ResourceManager.GetString("Icon_369", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_37 ähnelt.
        /// </summary>
        public static string Icon_37 {
            get {
                return ResourceManager.GetString("Icon_37", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_370 ähnelt.
        /// </summary>
        public static string Icon_370 {
            get {
                return ResourceManager.GetString("Icon_370", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_371 ähnelt.
        /// </summary>
        public static string Icon_371 {
            get {
                return ResourceManager.GetString("Icon_371", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_372 ähnelt.
        /// </summary>
        public static string Icon_372 {
            get {
                return ResourceManager.GetString("Icon_372", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_373 ähnelt.
        /// </summary>
        public static string Icon_373 {
            get {
                return ResourceManager.GetString("Icon_373", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_374 ähnelt.
        /// </summary>
        public static string Icon_374 {
            get {
                return ResourceManager.GetString("Icon_374", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_375 ähnelt.
        /// </summary>
        public static string Icon_375 {
            get {
                return ResourceManager.GetString("Icon_375", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_376 ähnelt.
        /// </summary>
        public static string Icon_376 {
            get {
                return ResourceManager.GetString("Icon_376", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_377 ähnelt.
        /// </summary>
        public static string Icon_377 {
            get {
                return ResourceManager.GetString("Icon_377", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_378 ähnelt.
        /// </summary>
        public static string Icon_378 {
            get {
                return ResourceManager.GetString("Icon_378", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_379 ähnelt.
        /// </summary>
        public static string Icon_379 {
            get {
                return ResourceManager.GetString("Icon_379", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_38 ähnelt.
        /// </summary>
        public static string Icon_38 {
            get {
                return ResourceManager.GetString("Icon_38", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_380 ähnelt.
        /// </summary>
        public static string Icon_380 {
            get {
                return ResourceManager.GetString("Icon_380", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_381 ähnelt.
        /// </summary>
        public static string Icon_381 {
            get {
                return ResourceManager.GetString("Icon_381", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_382 ähnelt.
        /// </summary>
        public static string Icon_382 {
            get {
                return ResourceManager.GetString("Icon_382", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_383 ähnelt.
        /// </summary>
        public static string Icon_383 {
            get {
                return ResourceManager.GetString("Icon_383", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_384 ähnelt.
        /// </summary>
        public static string Icon_384 {
            get {
                return ResourceManager.GetString("Icon_384", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_385 ähnelt.
        /// </summary>
        public static string Icon_385 {
            get {
                return ResourceManager.GetString("Icon_385", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_386 ähnelt.
        /// </summary>
        public static string Icon_386 {
            get {
                return ResourceManager.GetString("Icon_386", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_387 ähnelt.
        /// </summary>
        public static string Icon_387 {
            get {
                return ResourceManager.GetString("Icon_387", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_388 ähnelt.
        /// </summary>
        public static string Icon_388 {
            get {
                return ResourceManager.GetString("Icon_388", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_389 ähnelt.
        /// </summary>
        public static string Icon_389 {
            get {
                return ResourceManager.GetString("Icon_389", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_39 ähnelt.
        /// </summary>
        public static string Icon_39 {
            get {
                return ResourceManager.GetString("Icon_39", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_390 ähnelt.
        /// </summary>
        public static string Icon_390 {
            get {
                return ResourceManager.GetString("Icon_390", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_391 ähnelt.
        /// </summary>
        public static string Icon_391 {
            get {
                return ResourceManager.GetString("Icon_391", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_392 ähnelt.
        /// </summary>
        public static string Icon_392 {
            get {
                return ResourceManager.GetString("Icon_392", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_393 ähnelt.
        /// </summary>
        public static string Icon_393 {
            get {
                return ResourceManager.GetString("Icon_393", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_394 ähnelt.
        /// </summary>
        public static string Icon_394 {
            get {
                return ResourceManager.GetString("Icon_394", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_395 ähnelt.
        /// </summary>
        public static string Icon_395 {
            get {
                return ResourceManager.GetString("Icon_395", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_396 ähnelt.
        /// </summary>
        public static string Icon_396 {
            get {
                return ResourceManager.GetString("Icon_396", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_397 ähnelt.
        /// </summary>
        public static string Icon_397 {
            get {
                return ResourceManager.GetString("Icon_397", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_398 ähnelt.
        /// </summary>
        public static string Icon_398 {
            get {
                return ResourceManager.GetString("Icon_398", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_399 ähnelt.
        /// </summary>
        public static string Icon_399 {
            get {
                return ResourceManager.GetString("Icon_399", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_4 ähnelt.
        /// </summary>
        public static string Icon_4 {
            get {
                return ResourceManager.GetString("Icon_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_40 ähnelt.
        /// </summary>
        public static string Icon_40 {
            get {
                return ResourceManager.GetString("Icon_40", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_400 ähnelt.
        /// </summary>
        public static string Icon_400 {
            get {
                return ResourceManager.GetString("Icon_400", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_401 ähnelt.
        /// </summary>
        public static string Icon_401 {
            get {
                return ResourceManager.GetString("Icon_401", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_402 ähnelt.
        /// </summary>
        public static string Icon_402 {
            get {
                return ResourceManager.GetString("Icon_402", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_403 ähnelt.
        /// </summary>
        public static string Icon_403 {
            get {
                return ResourceManager.GetString("Icon_403", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_404 ähnelt.
        /// </summary>
        public static string Icon_404 {
            get {
                return ResourceManager.GetString("Icon_404", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_405 ähnelt.
        /// </summary>
        public static string Icon_405 {
            get {
                return ResourceManager.GetString("Icon_405", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_406 ähnelt.
        /// </summary>
        public static string Icon_406 {
            get {
                return ResourceManager.GetString("Icon_406", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_407 ähnelt.
        /// </summary>
        public static string Icon_407 {
            get {
                return ResourceManager.GetString("Icon_407", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_408 ähnelt.
        /// </summary>
        public static string Icon_408 {
            get {
                return ResourceManager.GetString("Icon_408", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_409 ähnelt.
        /// </summary>
        public static string Icon_409 {
            get {
                return ResourceManager.GetString("Icon_409", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_41 ähnelt.
        /// </summary>
        public static string Icon_41 {
            get {
                return ResourceManager.GetString("Icon_41", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_410 ähnelt.
        /// </summary>
        public static string Icon_410 {
            get {
                return ResourceManager.GetString("Icon_410", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_411 ähnelt.
        /// </summary>
        public static string Icon_411 {
            get {
                return ResourceManager.GetString("Icon_411", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_412 ähnelt.
        /// </summary>
        public static string Icon_412 {
            get {
                return ResourceManager.GetString("Icon_412", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_413 ähnelt.
        /// </summary>
        public static string Icon_413 {
            get {
                return ResourceManager.GetString("Icon_413", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_414 ähnelt.
        /// </summary>
        public static string Icon_414 {
            get {
                return ResourceManager.GetString("Icon_414", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_415 ähnelt.
        /// </summary>
        public static string Icon_415 {
            get {
                return ResourceManager.GetString("Icon_415", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_416 ähnelt.
        /// </summary>
        public static string Icon_416 {
            get {
                return ResourceManager.GetString("Icon_416", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_417 ähnelt.
        /// </summary>
        public static string Icon_417 {
            get {
                return ResourceManager.GetString("Icon_417", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_418 ähnelt.
        /// </summary>
        public static string Icon_418 {
            get {
                return ResourceManager.GetString("Icon_418", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_419 ähnelt.
        /// </summary>
        public static string Icon_419 {
            get {
                return ResourceManager.GetString("Icon_419", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_42 ähnelt.
        /// </summary>
        public static string Icon_42 {
            get {
                return ResourceManager.GetString("Icon_42", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_420 ähnelt.
        /// </summary>
        public static string Icon_420 {
            get {
                return ResourceManager.GetString("Icon_420", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_421 ähnelt.
        /// </summary>
        public static string Icon_421 {
            get {
                return ResourceManager.GetString("Icon_421", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_422 ähnelt.
        /// </summary>
        public static string Icon_422 {
            get {
                return ResourceManager.GetString("Icon_422", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_423 ähnelt.
        /// </summary>
        public static string Icon_423 {
            get {
                return ResourceManager.GetString("Icon_423", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_424 ähnelt.
        /// </summary>
        public static string Icon_424 {
            get {
                return ResourceManager.GetString("Icon_424", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_425 ähnelt.
        /// </summary>
        public static string Icon_425 {
            get {
                return ResourceManager.GetString("Icon_425", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_426 ähnelt.
        /// </summary>
        public static string Icon_426 {
            get {
                return ResourceManager.GetString("Icon_426", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_427 ähnelt.
        /// </summary>
        public static string Icon_427 {
            get {
                return ResourceManager.GetString("Icon_427", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_428 ähnelt.
        /// </summary>
        public static string Icon_428 {
            get {
                return ResourceManager.GetString("Icon_428", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_429 ähnelt.
        /// </summary>
        public static string Icon_429 {
            get {
                return ResourceManager.GetString("Icon_429", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_43 ähnelt.
        /// </summary>
        public static string Icon_43 {
            get {
                return ResourceManager.GetString("Icon_43", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_430 ähnelt.
        /// </summary>
        public static string Icon_430 {
            get {
                return ResourceManager.GetString("Icon_430", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_431 ähnelt.
        /// </summary>
        public static string Icon_431 {
            get {
                return ResourceManager.GetString("Icon_431", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_432 ähnelt.
        /// </summary>
        public static string Icon_432 {
            get {
                return ResourceManager.GetString("Icon_432", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_433 ähnelt.
        /// </summary>
        public static string Icon_433 {
            get {
                return ResourceManager.GetString("Icon_433", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_434 ähnelt.
        /// </summary>
        public static string Icon_434 {
            get {
                return ResourceManager.GetString("Icon_434", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_435 ähnelt.
        /// </summary>
        public static string Icon_435 {
            get {
                return ResourceManager.GetString("Icon_435", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_436 ähnelt.
        /// </summary>
        public static string Icon_436 {
            get {
                return ResourceManager.GetString("Icon_436", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_437 ähnelt.
        /// </summary>
        public static string Icon_437 {
            get {
                return ResourceManager.GetString("Icon_437", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_44 ähnelt.
        /// </summary>
        public static string Icon_44 {
            get {
                return ResourceManager.GetString("Icon_44", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_45 ähnelt.
        /// </summary>
        public static string Icon_45 {
            get {
                return ResourceManager.GetString("Icon_45", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_46 ähnelt.
        /// </summary>
        public static string Icon_46 {
            get {
                return ResourceManager.GetString("Icon_46", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_47 ähnelt.
        /// </summary>
        public static string Icon_47 {
            get {
                return ResourceManager.GetString("Icon_47", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_48 ähnelt.
        /// </summary>
        public static string Icon_48 {
            get {
                return ResourceManager.GetString("Icon_48", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_49 ähnelt.
        /// </summary>
        public static string Icon_49 {
            get {
                return ResourceManager.GetString("Icon_49", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_5 ähnelt.
        /// </summary>
        public static string Icon_5 {
            get {
                return ResourceManager.GetString("Icon_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_50 ähnelt.
        /// </summary>
        public static string Icon_50 {
            get {
                return ResourceManager.GetString("Icon_50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_51 ähnelt.
        /// </summary>
        public static string Icon_51 {
            get {
                return ResourceManager.GetString("Icon_51", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_52 ähnelt.
        /// </summary>
        public static string Icon_52 {
            get {
                return ResourceManager.GetString("Icon_52", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_53 ähnelt.
        /// </summary>
        public static string Icon_53 {
            get {
                return ResourceManager.GetString("Icon_53", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_54 ähnelt.
        /// </summary>
        public static string Icon_54 {
            get {
                return ResourceManager.GetString("Icon_54", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_55 ähnelt.
        /// </summary>
        public static string Icon_55 {
            get {
                return ResourceManager.GetString("Icon_55", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_56 ähnelt.
        /// </summary>
        public static string Icon_56 {
            get {
                return ResourceManager.GetString("Icon_56", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_57 ähnelt.
        /// </summary>
        public static string Icon_57 {
            get {
                return ResourceManager.GetString("Icon_57", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_58 ähnelt.
        /// </summary>
        public static string Icon_58 {
            get {
                return ResourceManager.GetString("Icon_58", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_59 ähnelt.
        /// </summary>
        public static string Icon_59 {
            get {
                return ResourceManager.GetString("Icon_59", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_6 ähnelt.
        /// </summary>
        public static string Icon_6 {
            get {
                return ResourceManager.GetString("Icon_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_60 ähnelt.
        /// </summary>
        public static string Icon_60 {
            get {
                return ResourceManager.GetString("Icon_60", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_61 ähnelt.
        /// </summary>
        public static string Icon_61 {
            get {
                return ResourceManager.GetString("Icon_61", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_62 ähnelt.
        /// </summary>
        public static string Icon_62 {
            get {
                return ResourceManager.GetString("Icon_62", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_63 ähnelt.
        /// </summary>
        public static string Icon_63 {
            get {
                return ResourceManager.GetString("Icon_63", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_64 ähnelt.
        /// </summary>
        public static string Icon_64 {
            get {
                return ResourceManager.GetString("Icon_64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_644 ähnelt.
        /// </summary>
        public static string Icon_644 {
            get {
                return ResourceManager.GetString("Icon_644", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_65 ähnelt.
        /// </summary>
        public static string Icon_65 {
            get {
                return ResourceManager.GetString("Icon_65", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_659 ähnelt.
        /// </summary>
        public static string Icon_659 {
            get {
                return ResourceManager.GetString("Icon_659", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_66 ähnelt.
        /// </summary>
        public static string Icon_66 {
            get {
                return ResourceManager.GetString("Icon_66", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_67 ähnelt.
        /// </summary>
        public static string Icon_67 {
            get {
                return ResourceManager.GetString("Icon_67", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_68 ähnelt.
        /// </summary>
        public static string Icon_68 {
            get {
                return ResourceManager.GetString("Icon_68", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_69 ähnelt.
        /// </summary>
        public static string Icon_69 {
            get {
                return ResourceManager.GetString("Icon_69", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_7 ähnelt.
        /// </summary>
        public static string Icon_7 {
            get {
                return ResourceManager.GetString("Icon_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_70 ähnelt.
        /// </summary>
        public static string Icon_70 {
            get {
                return ResourceManager.GetString("Icon_70", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_71 ähnelt.
        /// </summary>
        public static string Icon_71 {
            get {
                return ResourceManager.GetString("Icon_71", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_72 ähnelt.
        /// </summary>
        public static string Icon_72 {
            get {
                return ResourceManager.GetString("Icon_72", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_73 ähnelt.
        /// </summary>
        public static string Icon_73 {
            get {
                return ResourceManager.GetString("Icon_73", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_74 ähnelt.
        /// </summary>
        public static string Icon_74 {
            get {
                return ResourceManager.GetString("Icon_74", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_75 ähnelt.
        /// </summary>
        public static string Icon_75 {
            get {
                return ResourceManager.GetString("Icon_75", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_76 ähnelt.
        /// </summary>
        public static string Icon_76 {
            get {
                return ResourceManager.GetString("Icon_76", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_77 ähnelt.
        /// </summary>
        public static string Icon_77 {
            get {
                return ResourceManager.GetString("Icon_77", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_78 ähnelt.
        /// </summary>
        public static string Icon_78 {
            get {
                return ResourceManager.GetString("Icon_78", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_79 ähnelt.
        /// </summary>
        public static string Icon_79 {
            get {
                return ResourceManager.GetString("Icon_79", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_8 ähnelt.
        /// </summary>
        public static string Icon_8 {
            get {
                return ResourceManager.GetString("Icon_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_80 ähnelt.
        /// </summary>
        public static string Icon_80 {
            get {
                return ResourceManager.GetString("Icon_80", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_81 ähnelt.
        /// </summary>
        public static string Icon_81 {
            get {
                return ResourceManager.GetString("Icon_81", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_82 ähnelt.
        /// </summary>
        public static string Icon_82 {
            get {
                return ResourceManager.GetString("Icon_82", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_83 ähnelt.
        /// </summary>
        public static string Icon_83 {
            get {
                return ResourceManager.GetString("Icon_83", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_833 ähnelt.
        /// </summary>
        public static string Icon_833 {
            get {
                return ResourceManager.GetString("Icon_833", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_834 ähnelt.
        /// </summary>
        public static string Icon_834 {
            get {
                return ResourceManager.GetString("Icon_834", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_835 ähnelt.
        /// </summary>
        public static string Icon_835 {
            get {
                return ResourceManager.GetString("Icon_835", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_836 ähnelt.
        /// </summary>
        public static string Icon_836 {
            get {
                return ResourceManager.GetString("Icon_836", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_837 ähnelt.
        /// </summary>
        public static string Icon_837 {
            get {
                return ResourceManager.GetString("Icon_837", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_838 ähnelt.
        /// </summary>
        public static string Icon_838 {
            get {
                return ResourceManager.GetString("Icon_838", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_84 ähnelt.
        /// </summary>
        public static string Icon_84 {
            get {
                return ResourceManager.GetString("Icon_84", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_844 ähnelt.
        /// </summary>
        public static string Icon_844 {
            get {
                return ResourceManager.GetString("Icon_844", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_85 ähnelt.
        /// </summary>
        public static string Icon_85 {
            get {
                return ResourceManager.GetString("Icon_85", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_86 ähnelt.
        /// </summary>
        public static string Icon_86 {
            get {
                return ResourceManager.GetString("Icon_86", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_87 ähnelt.
        /// </summary>
        public static string Icon_87 {
            get {
                return ResourceManager.GetString("Icon_87", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_88 ähnelt.
        /// </summary>
        public static string Icon_88 {
            get {
                return ResourceManager.GetString("Icon_88", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_89 ähnelt.
        /// </summary>
        public static string Icon_89 {
            get {
                return ResourceManager.GetString("Icon_89", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_9 ähnelt.
        /// </summary>
        public static string Icon_9 {
            get {
                return ResourceManager.GetString("Icon_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_90 ähnelt.
        /// </summary>
        public static string Icon_90 {
            get {
                return ResourceManager.GetString("Icon_90", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_91 ähnelt.
        /// </summary>
        public static string Icon_91 {
            get {
                return ResourceManager.GetString("Icon_91", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_92 ähnelt.
        /// </summary>
        public static string Icon_92 {
            get {
                return ResourceManager.GetString("Icon_92", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_93 ähnelt.
        /// </summary>
        public static string Icon_93 {
            get {
                return ResourceManager.GetString("Icon_93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_94 ähnelt.
        /// </summary>
        public static string Icon_94 {
            get {
                return ResourceManager.GetString("Icon_94", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_95 ähnelt.
        /// </summary>
        public static string Icon_95 {
            get {
                return ResourceManager.GetString("Icon_95", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_96 ähnelt.
        /// </summary>
        public static string Icon_96 {
            get {
                return ResourceManager.GetString("Icon_96", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_97 ähnelt.
        /// </summary>
        public static string Icon_97 {
            get {
                return ResourceManager.GetString("Icon_97", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_98 ähnelt.
        /// </summary>
        public static string Icon_98 {
            get {
                return ResourceManager.GetString("Icon_98", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die dem Icon_99 ähnelt.
        /// </summary>
        public static string Icon_99 {
            get {
                return ResourceManager.GetString("Icon_99", resourceCulture);
            }
        }
    }
}
