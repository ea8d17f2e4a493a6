/*
 * Shows an information window that disables the application's main window while it is open and
 * re-enables it when it closes. InitializeComponent loads the window's XAML markup at most once.
 * While loading, WPF calls Connect once per named element, passing that element's id. Connect
 * stores each element in its matching field, and for id 1, the window itself, it attaches the
 * ContentRendered and Closed handlers. Both handlers and the constructor read
 * Application.Current.MainWindow, so a main window must exist before this window is built or
 * shown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Implements IComponentConnector so that Application.LoadComponent can hand the named elements
    /// from the markup back to this instance through Connect.
    /// </summary>
    public class UserInformation : CustomControls.SelsatiaWindow, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Refers to this same window instance once Connect receives id 1; the handlers are
        /// attached through this reference.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal UserInformation windowUserInformation;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border borderMain;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid gridMain;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RowDefinition rowHeader;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RowDefinition rowContent;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.RowDefinition rowFooter;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border borderHeader;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid gridHeader;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ColumnDefinition columnIcon;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ColumnDefinition columnTitle;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ColumnDefinition columnCloseButton;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Shapes.Rectangle dialogIcon;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBlock textBlockTitle;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border borderContent;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanelContent;
        /// <summary>
        /// The five labelInfo fields are typed as SelsatiaTextBox, not as a label type, and each is
        /// filled by ids 16 to 20 respectively.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBox labelInfo1;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBox labelInfo2;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBox labelInfo3;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBox labelInfo4;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaTextBox labelInfo5;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Border borderFooter;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanelFooter;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal CustomControls.SelsatiaButton buttonClose;

        /// <summary>
        /// Set on the first InitializeComponent call, so later calls return without loading the
        /// markup a second time.
        /// </summary>
        private bool _contentLoaded;

        public UserInformation()
        {
            // The markup is loaded first, so the icon set on the next line replaces any Icon value
            // the markup assigns.
            InitializeComponent();
            // Accessing Icon on a null MainWindow throws NullReferenceException, so this window
            // cannot be built before the application has a main window.
            Icon = Application.Current.MainWindow.Icon;
        }

        /// <summary>
        /// Attached in Connect for id 1, so it runs once the window's content has first rendered
        /// and blocks input to the main window from then on.
        /// </summary>
        public void UserInformationOnContentRendered(object sender, EventArgs e)
        {
            Application.Current.MainWindow.IsEnabled = false;
        }

        /// <summary>
        /// Attached in Connect for id 1, and undoes the disable from the ContentRendered handler.
        /// It sets IsEnabled to true unconditionally, even if something else had disabled the main
        /// window.
        /// </summary>
        public void UserInformationOnClosed(object sender, EventArgs e)
        {
            Application.Current.MainWindow.IsEnabled = true;
        }

        /// <summary>
        /// Relies on the relative component URI resolving to the XAML resource compiled into this
        /// assembly; if the path does not match, LoadComponent fails at run time.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            var resourceLocator = new Uri("/Selsatia Project Assistant 2.3;component/view/userinformation.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        /// <summary>
        /// Implemented explicitly, so it can be reached only through the IComponentConnector
        /// interface, as LoadComponent does. Each connectionId corresponds to one named element in
        /// the markup, and the cast in each case assumes that element has the expected type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                // Id 1 is the window itself; events are attached here rather than in the
                // constructor because they are wired when the markup connects the root element.
                case 1:
                    windowUserInformation = (UserInformation)target;
                    windowUserInformation.ContentRendered += UserInformationOnContentRendered;
                    windowUserInformation.Closed += UserInformationOnClosed;
                    break;

                // Ids 2 through 23 only store the element in its field and attach no events.
                case 2:
                    borderMain = (System.Windows.Controls.Border)target;
                    break;
                case 3:
                    gridMain = (System.Windows.Controls.Grid)target;
                    break;
                case 4:
                    rowHeader = (System.Windows.Controls.RowDefinition)target;
                    break;
                case 5:
                    rowContent = (System.Windows.Controls.RowDefinition)target;
                    break;
                case 6:
                    rowFooter = (System.Windows.Controls.RowDefinition)target;
                    break;
                case 7:
                    borderHeader = (System.Windows.Controls.Border)target;
                    break;
                case 8:
                    gridHeader = (System.Windows.Controls.Grid)target;
                    break;
                case 9:
                    columnIcon = (System.Windows.Controls.ColumnDefinition)target;
                    break;
                case 10:
                    columnTitle = (System.Windows.Controls.ColumnDefinition)target;
                    break;
                case 11:
                    columnCloseButton = (System.Windows.Controls.ColumnDefinition)target;
                    break;
                case 12:
                    dialogIcon = (System.Windows.Shapes.Rectangle)target;
                    break;
                case 13:
                    textBlockTitle = (CustomControls.SelsatiaTextBlock)target;
                    break;
                case 14:
                    borderContent = (System.Windows.Controls.Border)target;
                    break;
                case 15:
                    stackPanelContent = (System.Windows.Controls.StackPanel)target;
                    break;
                case 16:
                    labelInfo1 = (CustomControls.SelsatiaTextBox)target;
                    break;
                case 17:
                    labelInfo2 = (CustomControls.SelsatiaTextBox)target;
                    break;
                case 18:
                    labelInfo3 = (CustomControls.SelsatiaTextBox)target;
                    break;
                case 19:
                    labelInfo4 = (CustomControls.SelsatiaTextBox)target;
                    break;
                case 20:
                    labelInfo5 = (CustomControls.SelsatiaTextBox)target;
                    break;
                case 21:
                    borderFooter = (System.Windows.Controls.Border)target;
                    break;
                case 22:
                    stackPanelFooter = (System.Windows.Controls.StackPanel)target;
                    break;
                case 23:
                    buttonClose = (CustomControls.SelsatiaButton)target;
                    break;

                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}
