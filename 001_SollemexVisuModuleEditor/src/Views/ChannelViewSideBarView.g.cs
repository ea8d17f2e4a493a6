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
    /// ChannelViewSideBarView
    /// </summary>
    public partial class ChannelViewSideBarView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 14 "..\..\..\Views\ChannelViewSideBarView.xaml"
        internal System.Windows.Controls.HeaderedItemsControl labelGeneral;
        
        #line default
        #line hidden
        
        
        #line 17 "..\..\..\Views\ChannelViewSideBarView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaLabel labelName;
        
        #line default
        #line hidden
        
        
        #line 20 "..\..\..\Views\ChannelViewSideBarView.xaml"
        internal Selsatia.Sollemex.CustomControls.SelsatiaTextBox textboxName;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\Views\ChannelViewSideBarView.xaml"
        internal System.Windows.Controls.HeaderedItemsControl labelDatapointViews;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// ChannelViewSideBarView Constructor
        /// </summary>
        public ChannelViewSideBarView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// ChannelViewSideBarView Constructor
        /// </summary>
        public ChannelViewSideBarView(Selsatia.Sollemex.Universal.Interfaces.Core.IViewModelIncarnator<ViewModels.IChannelViewSideBarViewModel, Models.ChannelView> viewModelIncarnator) : this() {
            this.DataContext = viewModelIncarnator;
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/channelviewsidebarview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\ChannelViewSideBarView.xaml"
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
            this.labelGeneral = ((System.Windows.Controls.HeaderedItemsControl)(target));
            return;
            case 2:
            this.labelName = ((Selsatia.Sollemex.CustomControls.SelsatiaLabel)(target));
            return;
            case 3:
            this.textboxName = ((Selsatia.Sollemex.CustomControls.SelsatiaTextBox)(target));
            return;
            case 4:
            this.labelDatapointViews = ((System.Windows.Controls.HeaderedItemsControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
