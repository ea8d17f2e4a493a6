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
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// VisualizationEditorContentView
    /// </summary>
    public partial class VisualizationEditorContentView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 45 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Border borderScreen;
        
        #line default
        #line hidden
        
        
        #line 49 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Grid gridMain;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Grid gridContentHeader;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Border borderContentHeader;
        
        #line default
        #line hidden
        
        
        #line 77 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl ContentHeaderRegion;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaIndexedSlider scaleSlider;
        
        #line default
        #line hidden
        
        
        #line 101 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaExpander expanderAddresses;
        
        #line default
        #line hidden
        
        
        #line 111 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl ControlLibraryRegion;
        
        #line default
        #line hidden
        
        
        #line 122 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal Sollemex.VisuModule.Editor.Views.VisualizationEditorLibraryView VisualizationEditorLibrary;
        
        #line default
        #line hidden
        
        
        #line 128 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Grid GridCenterContainer;
        
        #line default
        #line hidden
        
        
        #line 139 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl ContentControlRegion;
        
        #line default
        #line hidden
        
        
        #line 156 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl ContentSecondHeader;
        
        #line default
        #line hidden
        
        
        #line 166 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl InnerContentControlRegion;
        
        #line default
        #line hidden
        
        
        #line 178 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal Sollemex.VisuModule.Editor.Views.DevicePreview DevicePreview;
        
        #line default
        #line hidden
        
        
        #line 183 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Grid stackpanelSidebar;
        
        #line default
        #line hidden
        
        
        #line 185 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.Border borderHeader;
        
        #line default
        #line hidden
        
        
        #line 192 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaTextBlock textBlockTypeName;
        
        #line default
        #line hidden
        
        
        #line 196 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ScrollViewer scrollViewerProperties;
        
        #line default
        #line hidden
        
        
        #line 209 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl ContentSideBarRegion;
        
        #line default
        #line hidden
        
        
        #line 212 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl contentShadowTopLeft;
        
        #line default
        #line hidden
        
        
        #line 213 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl contentShadowTopRight;
        
        #line default
        #line hidden
        
        
        #line 214 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.ContentControl contentShadowBottom;
        
        #line default
        #line hidden
        
        
        #line 216 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.GridSplitter gridSplitterRight;
        
        #line default
        #line hidden
        
        
        #line 221 "..\..\..\Views\VisualizationEditorContentView.xaml"
        internal System.Windows.Controls.GridSplitter gridSplitterLeft;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// VisualizationEditorContentView Constructor
        /// </summary>
        public VisualizationEditorContentView(ViewModels.VisualizationEditorContentViewModel viewModel) {
            this.DataContext = viewModel;
            this.Loaded += this.OnLoaded;
            this.InitializeComponent();
        }
        
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs) {
            var viewModel = (ViewModels.VisualizationEditorContentViewModel)this.DataContext;
            if (viewModel.DevicePreviewModel != null) {
                double previewHeight = viewModel.DevicePreviewModel.Layout.TotalHeight + viewModel.DevicePreviewModel.Layout.RowButtonHeight;
                double scale = this.ActualHeight / previewHeight;
                scale = Math.Max(0.5, scale);
                scale = Math.Min(1.5, scale);
                this.scaleSlider.Value = scale - 0.38;
            }
        }
        
        private void SavePropertyCommand_OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            var viewModel = (ViewModels.VisualizationEditorContentViewModel)this.DataContext;
            viewModel.ExecuteSaveProperties((PreviewPropertyModel)e.Parameter);
            e.Handled = true;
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/visualizationeditorcontentview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\VisualizationEditorContentView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocator);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 43 "..\..\..\Views\VisualizationEditorContentView.xaml"
            ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SavePropertyCommand_OnExecuted);
            
            #line default
            #line hidden
            return;
            case 2:
            this.borderScreen = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.gridMain = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.gridContentHeader = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.borderContentHeader = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.ContentHeaderRegion = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 7:
            this.scaleSlider = ((Selsatia.Sollemex.CustomControls.SelsatiaIndexedSlider)(target));
            return;
            case 8:
            this.expanderAddresses = ((Selsatia.Sollemex.CustomControls.SelsatiaExpander)(target));
            return;
            case 9:
            this.ControlLibraryRegion = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 10:
            this.VisualizationEditorLibrary = ((Sollemex.VisuModule.Editor.Views.VisualizationEditorLibraryView)(target));
            return;
            case 11:
            this.GridCenterContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 12:
            this.ContentControlRegion = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 13:
            this.ContentSecondHeader = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 14:
            this.InnerContentControlRegion = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 15:
            this.DevicePreview = ((Sollemex.VisuModule.Editor.Views.DevicePreview)(target));
            return;
            case 16:
            this.stackpanelSidebar = ((System.Windows.Controls.Grid)(target));
            return;
            case 17:
            this.borderHeader = ((System.Windows.Controls.Border)(target));
            return;
            case 18:
            this.textBlockTypeName = ((Selsatia.Sollemex.CustomControls.SelsatiaTextBlock)(target));
            return;
            case 19:
            this.scrollViewerProperties = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 20:
            this.ContentSideBarRegion = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 21:
            this.contentShadowTopLeft = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 22:
            this.contentShadowTopRight = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 23:
            this.contentShadowBottom = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 24:
            this.gridSplitterRight = ((System.Windows.Controls.GridSplitter)(target));
            return;
            case 25:
            this.gridSplitterLeft = ((System.Windows.Controls.GridSplitter)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
