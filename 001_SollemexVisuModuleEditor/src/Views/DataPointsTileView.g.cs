#pragma warning disable 1591

namespace Sollemex.VisuModule.Editor.Views {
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
    /// DataPointsTileView
    /// </summary>
    public partial class DataPointsTileView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly System.Windows.DependencyProperty SortIndexTileProperty = System.Windows.DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(DataPointsTileView), new System.Windows.PropertyMetadata(3));
        private bool _contentLoaded;
        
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/datapointstileview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\DataPointsTileView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocator);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
        
        /// <summary>
        /// DataPointsTileView Constructor
        /// </summary>
        public DataPointsTileView(ViewModels.DataPointsTileViewModel viewModel) {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Get/Set the Position of the Tile in the  Control
        /// </summary>
        public int SortIndexTile {
            get {
                return ((int)(this.GetValue(SortIndexTileProperty)));
            }
            set {
                this.SetValue(SortIndexTileProperty, value);
            }
        }
    }
}

#pragma warning restore 1591
