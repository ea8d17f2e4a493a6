using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.CustomControls.Attachments;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Microsoft.Practices.Prism.Interactivity;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Selsatia.Sollemex.View
{
  public class UndoRedoButtonControl : UserControl, System.Windows.Markup.IComponentConnector
  {
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal UndoRedoButtonControl userControlUndoRedo;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal StackPanel gridUndoRedo;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaButton buttonUndo;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaButton buttonRedo;
    private bool _contentLoaded;

    public UndoRedoButtonControl()
    {
      this.InitializeComponent();
    }

    public UndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel) : this()
    {
      this.DataContext = undoRedoButtonViewModel;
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
      System.Uri resourceLocater = new System.Uri("/Selsatia Project Assistant 1.2;component/view/undoredo.xaml", System.UriKind.Relative);

      System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.userControlUndoRedo = ((UndoRedoButtonControl)(target));
          return;
        case 2:
          this.gridUndoRedo = ((StackPanel)(target));
          return;
        case 3:
          this.buttonUndo = ((SelsatiaButton)(target));
          return;
        case 4:
          this.buttonRedo = ((SelsatiaButton)(target));
          return;
      }
      this._contentLoaded = true;
    }
  }
}
