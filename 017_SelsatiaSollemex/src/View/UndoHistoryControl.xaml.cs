using System;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.CustomControls.Attachments;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.View.Ode.DialogWindow.Attachments;
using Microsoft.Practices.Prism.Interactivity;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Selsatia.Sollemex.View
{
  public class UndoHistoryControl : UserControl, System.Windows.Markup.IComponentConnector
  {
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal UndoHistoryControl UserControl;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Grid LayoutRoot;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal ContentControl UndoRedoButtonControlRegion;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaButton buttonUndoHistory;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Popup popUpUndoHistory;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal ContentControl contentControlUndoHistory;
    private bool _contentLoaded;

    public UndoHistoryControl()
    {
      this.InitializeComponent();
    }

    public UndoHistoryControl(IUndoRedoRegionViewModel viewModel) : this()
    {
      this.DataContext = viewModel;
      this.popUpUndoHistory.Closed += PopUpUndoHistoryOnClosed;
    }

    private void PopUpUndoHistoryOnClosed(object sender, EventArgs eventArgs)
    {
      CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    ///     InitializeComponent
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
      {
        return;
      }
      this._contentLoaded = true;
      System.Uri resourceLocater = new System.Uri("/Selsatia Project Assistant 1.2;component/view/undohistorycontrol.xaml", System.UriKind.Relative);

      System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [System.Diagnostics.DebuggerNonUserCode]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.UserControl = ((UndoHistoryControl)(target));
          return;
        case 2:
          this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
          return;
        case 3:
          this.UndoRedoButtonControlRegion = ((System.Windows.Controls.ContentControl)(target));
          return;
        case 4:
          this.buttonUndoHistory = ((Selsatia.Sollemex.CustomControls.SelsatiaButton)(target));
          return;
        case 5:
          this.popUpUndoHistory = ((System.Windows.Controls.Primitives.Popup)(target));
          return;
        case 6:
          this.contentControlUndoHistory = ((System.Windows.Controls.ContentControl)(target));
          return;
      }
      this._contentLoaded = true;
    }
  }
}
