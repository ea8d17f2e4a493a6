using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.CustomControls.Attachments;
using Selsatia.Sollemex.View.Ode.DialogWindow.Attachments;
using Selsatia.Sollemex.ViewModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Selsatia.Sollemex.View
{
  public class UndoRedoStackList : UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
  {
    private readonly UndoRedoListViewModel viewModel;
    private bool alreadyScrolledToLastItem;

    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal UndoRedoStackList undoRedoList;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Border BorderShadow;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Border BorderPopup;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Grid gridMain;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal RowDefinition rowHeader;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal RowDefinition rowContent;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal ContentControl contentControlPopupIndicator;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Border borderContent;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal DataGrid dataGridUndoRedoStackList;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal DataGridTemplateColumn dataGridActionTextColumn;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal DataGridTemplateColumn dataGridUserNameColumn;
    private bool _contentLoaded;

    public UndoRedoStackList()
    {
      this.InitializeComponent();
    }

    public UndoRedoStackList(UndoRedoListViewModel viewModel) : this()
    {
      this.viewModel = viewModel;
      this.DataContext = viewModel;
      this.dataGridUndoRedoStackList.LayoutUpdated += DataGridUndoRedoStackListUpdated;
    }

    private void DataGridUndoRedoStackListUpdated(object sender, EventArgs e)
    {
      if (alreadyScrolledToLastItem == false && dataGridUndoRedoStackList.Items.Count > 0)
      {
        alreadyScrolledToLastItem = true;
        UndoRedoStackListLoaded();
      }
    }

    private void UndoRedoStackListLoaded()
    {
      if (dataGridUndoRedoStackList.Items.Count > 0)
      {
        dataGridUndoRedoStackList.UpdateLayout();
      }
    }

    private void SelsatiaButtonMouseEnter(object sender, MouseEventArgs e)
    {
      var element = (FrameworkElement)e.OriginalSource;
      var undoRedoViewModel = element.DataContext as UndoRedoViewModel;

      if (undoRedoViewModel != null)
      {
        viewModel.SetMouseOverFlags(undoRedoViewModel);
      }
    }

    private void DataGridUndoRedoStackListMouseLeave(object sender, MouseEventArgs e)
    {
      viewModel.DeleteMouseOverFlags();
      this.gridMain.CaptureMouse();
      this.gridMain.ReleaseMouseCapture();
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
      System.Uri resourceLocater = new System.Uri("/Selsatia Project Assistant 1.2;component/view/undoredostacklist.xaml", System.UriKind.Relative);

      System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.undoRedoList = ((UndoRedoStackList)(target));
          return;
        case 2:
          this.BorderShadow = ((System.Windows.Controls.Border)(target));
          return;
        case 3:
          this.BorderPopup = ((System.Windows.Controls.Border)(target));
          return;
        case 4:
          this.gridMain = ((System.Windows.Controls.Grid)(target));
          return;
        case 5:
          this.rowHeader = ((System.Windows.Controls.RowDefinition)(target));
          return;
        case 6:
          this.rowContent = ((System.Windows.Controls.RowDefinition)(target));
          return;
        case 7:
          this.contentControlPopupIndicator = ((System.Windows.Controls.ContentControl)(target));
          return;
        case 8:
          this.borderContent = ((System.Windows.Controls.Border)(target));
          return;
        case 9:
          this.dataGridUndoRedoStackList = ((System.Windows.Controls.DataGrid)(target));
          this.dataGridUndoRedoStackList.AddHandler(Mouse.MouseLeaveEvent, new MouseEventHandler(DataGridUndoRedoStackListMouseLeave));
          return;
        case 10:
          this.dataGridActionTextColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
          return;
        case 12:
          this.dataGridUserNameColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
          return;
      }
      this._contentLoaded = true;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 11:
          ((Selsatia.Sollemex.CustomControls.SelsatiaButton)(target)).AddHandler(System.Windows.Input.Mouse.MouseEnterEvent, new System.Windows.Input.MouseEventHandler(this.SelsatiaButtonMouseEnter));
          break;
        case 13:
          ((Selsatia.Sollemex.CustomControls.SelsatiaButton)(target)).AddHandler(System.Windows.Input.Mouse.MouseEnterEvent, new System.Windows.Input.MouseEventHandler(this.SelsatiaButtonMouseEnter));
          break;
      }
    }
  }
}
