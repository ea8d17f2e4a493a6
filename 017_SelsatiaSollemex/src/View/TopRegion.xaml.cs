using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.CustomControls.Attachments;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.View.Ode.DialogWindow.Attachments;
using Selsatia.Sollemex.ViewModel;
using Selsatia.Sollemex.ViewModel.BaseDevice;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selsatia.Sollemex.View
{
  public class TopRegion : UserControl, System.Windows.Markup.IComponentConnector
  {
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal TopRegion userControlTopRegion;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Grid gridTopRegion;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal Grid GridMenu;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenu menuGPTMainMenu;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemRoot;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemProjectOverview;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaSeparator seperator0;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemOpenInNewWindow;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemNewProject;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemCommissioning;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemImport;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemExport;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemCloseProject;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaSeparator seperator1;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemSettings;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemLogfiles;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemFirmwareUpdates;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemHelp;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemAboutbox;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaSeparator seperator3;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemUpdateNodes;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemTestControls;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaSeparator seperator2;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaMenuItem menuItemExitGPT;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaButton buttonNavigationBackward;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal SelsatiaButton buttonNavigationForward;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    internal ContentControl TopRight;
    private bool _contentLoaded;

    public TopRegion()
    {
      this.InitializeComponent();
    }

    public TopRegion(TopRegionMenuViewModel viewModel) : this()
    {
      DataContext = viewModel;
      viewModel.PropertyChanged += ViewModelPropertyChanged;
    }

    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsSubmenuOpen")
      {
        var vm = sender as TopRegionMenuViewModel;
        if (vm != null && vm.IsSubmenuOpen)
        {
          Universal.Helper.Dispatch.Action(() => menuItemProjectOverview.Focus(), DispatcherPriority.Background, true);
        }
      }
    }

    /// <summary>
    ///     InitializeComponent
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
      {
        return;
      }
      this._contentLoaded = true;
      Uri resourceLocater = new Uri("/Selsatia Project Assistant 1.2;component/view/topregionview.xaml", UriKind.Relative);

      System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.userControlTopRegion = ((TopRegion)(target));
          break;
        case 2:
          this.gridTopRegion = ((Grid)(target));
          break;
        case 3:
          this.GridMenu = ((Grid)(target));
          break;
        case 4:
          this.menuGPTMainMenu = ((SelsatiaMenu)(target));
          break;
        case 5:
          this.menuItemRoot = ((SelsatiaMenuItem)(target));
          break;
        case 6:
          this.menuItemProjectOverview = ((SelsatiaMenuItem)(target));
          break;
        case 7:
          this.seperator0 = ((SelsatiaSeparator)(target));
          break;
        case 8:
          this.menuItemOpenInNewWindow = ((SelsatiaMenuItem)(target));
          break;
        case 9:
          this.menuItemNewProject = ((SelsatiaMenuItem)(target));
          break;
        case 10:
          this.menuItemCommissioning = ((SelsatiaMenuItem)(target));
          break;
        case 11:
          this.menuItemImport = ((SelsatiaMenuItem)(target));
          break;
        case 12:
          this.menuItemExport = ((SelsatiaMenuItem)(target));
          break;
        case 13:
          this.menuItemCloseProject = ((SelsatiaMenuItem)(target));
          break;
        case 14:
          this.seperator1 = ((SelsatiaSeparator)(target));
          break;
        case 15:
          this.menuItemSettings = ((SelsatiaMenuItem)(target));
          break;
        case 16:
          this.menuItemLogfiles = ((SelsatiaMenuItem)(target));
          break;
        case 17:
          this.menuItemFirmwareUpdates = ((SelsatiaMenuItem)(target));
          break;
        case 18:
          this.menuItemHelp = ((SelsatiaMenuItem)(target));
          break;
        case 19:
          this.menuItemAboutbox = ((SelsatiaMenuItem)(target));
          break;
        case 20:
          this.seperator3 = ((SelsatiaSeparator)(target));
          break;
        case 21:
          this.menuItemUpdateNodes = ((SelsatiaMenuItem)(target));
          break;
        case 22:
          this.menuItemTestControls = ((SelsatiaMenuItem)(target));
          break;
        case 23:
          this.seperator2 = ((SelsatiaSeparator)(target));
          break;
        case 24:
          this.menuItemExitGPT = ((SelsatiaMenuItem)(target));
          break;
        case 25:
          this.buttonNavigationBackward = ((SelsatiaButton)(target));
          break;
        case 26:
          this.buttonNavigationForward = ((SelsatiaButton)(target));
          break;
        case 27:
          this.TopRight = ((ContentControl)(target));
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
