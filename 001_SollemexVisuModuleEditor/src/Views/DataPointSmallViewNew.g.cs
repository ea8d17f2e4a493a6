#pragma warning disable 1591

namespace Sollemex.VisuModule.Editor.Views {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    
    
    /// <summary>
    /// DataPointSmallViewNew
    /// </summary>
    public partial class DataPointSmallViewNew : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal Sollemex.VisuModule.Editor.Views.DataPointSmallViewNew DataPointSmallViewNewControl;
        
        internal System.Windows.Controls.Grid gridMain;
        
        internal System.Windows.Controls.Border borderSearchPanel;
        
        internal Selsatia.Sollemex.CustomControls.SelsatiaSearchTextBox searchTextBoxDatapoints;
        
        internal Telerik.Windows.Controls.RadGridView GroupedRadGrid;
        
        internal Telerik.Windows.Controls.GridViewDataColumn DataGridTextColumnNameDpList;
        
        internal Telerik.Windows.Controls.GridViewDataColumn DataGridTextColumnTypeDpList;
        
        internal Selsatia.Sollemex.CustomControls.SelsatiaLabel LabelBysy;
        
        internal System.Windows.Controls.Border borderFooter;
        
        internal System.Windows.Controls.StackPanel stackPanelFooter;
        
        internal Selsatia.Sollemex.CustomControls.SelsatiaButton ApplyDatapoint;
        
        internal Selsatia.Sollemex.CustomControls.SelsatiaButton CancelDatapointSelection;
        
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
            System.Uri resourceLocator = new System.Uri("/Sollemex.VisuModule.Editor;component/views/datapointsmallviewnew.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.DataPointSmallViewNewControl = ((Sollemex.VisuModule.Editor.Views.DataPointSmallViewNew)(target));
            return;
            case 2:
            this.gridMain = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.borderSearchPanel = ((System.Windows.Controls.Border)(target));
            return;
            case 4:
            this.searchTextBoxDatapoints = ((Selsatia.Sollemex.CustomControls.SelsatiaSearchTextBox)(target));
            return;
            case 5:
            this.GroupedRadGrid = ((Telerik.Windows.Controls.RadGridView)(target));
            return;
            case 6:
            this.DataGridTextColumnNameDpList = ((Telerik.Windows.Controls.GridViewDataColumn)(target));
            return;
            case 7:
            this.DataGridTextColumnTypeDpList = ((Telerik.Windows.Controls.GridViewDataColumn)(target));
            return;
            case 8:
            this.LabelBysy = ((Selsatia.Sollemex.CustomControls.SelsatiaLabel)(target));
            return;
            case 9:
            this.borderFooter = ((System.Windows.Controls.Border)(target));
            return;
            case 10:
            this.stackPanelFooter = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 11:
            this.ApplyDatapoint = ((Selsatia.Sollemex.CustomControls.SelsatiaButton)(target));
            this.ApplyDatapoint.Click += new System.Windows.RoutedEventHandler(this.OnApply);
            return;
            case 12:
            this.CancelDatapointSelection = ((Selsatia.Sollemex.CustomControls.SelsatiaButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
