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
    /// CombinedTileView
    /// </summary>
    public partial class CombinedTileView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly System.Windows.DependencyProperty SortIndexTileProperty = System.Windows.DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(CombinedTileView), new System.Windows.PropertyMetadata(1));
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/combinedtileview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\CombinedTileView.xaml"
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
        /// CombinedTileView Constructor
        /// </summary>
        public CombinedTileView(ViewModels.CombinedTileViewModel viewModel) {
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
