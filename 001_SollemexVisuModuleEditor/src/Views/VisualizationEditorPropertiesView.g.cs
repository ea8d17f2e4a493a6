#pragma warning disable 1591

namespace Sollemex.VisuModule.Editor.Views {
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
    /// VisualizationEditorPropertiesView
    /// </summary>
    public partial class VisualizationEditorPropertiesView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 17 "..\..\..\Views\VisualizationEditorPropertiesView.xaml"
        internal System.Windows.Controls.HeaderedItemsControl visuEditorLabelGeneral;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// VisualizationEditorPropertiesView Constructor
        /// </summary>
        public VisualizationEditorPropertiesView() {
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/visualizationeditorpropertiesview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\VisualizationEditorPropertiesView.xaml"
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
            this.visuEditorLabelGeneral = ((System.Windows.Controls.HeaderedItemsControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
