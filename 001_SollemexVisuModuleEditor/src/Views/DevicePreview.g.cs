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
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// DevicePreview
    /// </summary>
    public partial class DevicePreview : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 42 "..\..\..\Views\DevicePreview.xaml"
        internal System.Windows.Controls.Button ButtonBack;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// DevicePreview Constructor
        /// </summary>
        public DevicePreview() {
            this.InitializeComponent();
        }
        
        private void CommandBinding_OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            var viewModel = (ViewModels.DevicePreviewModel)this.DataContext;
            viewModel.ExecuteOpenMenuItem((Preview.MenuItem)e.Parameter);
        }
        
        private void CommandBinding_OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/devicepreview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\DevicePreview.xaml"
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
            
            #line 7 "..\..\..\Views\DevicePreview.xaml"
            ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_OnExecuted);
            
            #line default
            #line hidden
            
            #line 7 "..\..\..\Views\DevicePreview.xaml"
            ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_OnCanExecute);
            
            #line default
            #line hidden
            return;
            case 2:
            this.ButtonBack = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
