#pragma warning disable 1591

namespace Sollemex.VisuModule.Editor.Views {
    using Selsatia.Sollemex.CustomControls;
    using Sollemex.VisuModule.Editor.Preview;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// VisualizationEditorLibraryView
    /// </summary>
    public partial class VisualizationEditorLibraryView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 36 "..\..\..\Views\VisualizationEditorLibraryView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaTreeView treeViewMenu;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// VisualizationEditorLibraryView Constructor
        /// </summary>
        public VisualizationEditorLibraryView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/visualizationeditorlibraryview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\VisualizationEditorLibraryView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocator);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.treeViewMenu = ((Selsatia.Sollemex.CustomControls.SelsatiaTreeView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
