using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    /// <summary>
    /// Interaction logic for DataPointHostSmallNew.xaml
    /// </summary>
    public partial class DataPointHostSmallNew : UserControl
    {
        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="IsDragSource"/> property.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.Register(
            "IsDragSource", typeof(bool), typeof(DataPointHostSmallNew), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether this control can be dragged and dropped.
        /// </summary>
        public bool IsDragSource
        {
            // Defaults to true, so the control is a drag source unless a binding or setter turns
            // it off.
            get { return (bool)this.GetValue(IsDragSourceProperty); }
            set { this.SetValue(IsDragSourceProperty, value); }
        }

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="IsInPopup"/> property.
        /// </summary>
        public static readonly DependencyProperty IsInPopupProperty = DependencyProperty.Register(
            "IsInPopup", typeof(bool), typeof(DataPointHostSmallNew), new PropertyMetadata(false));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="IsOpen"/> property.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(DataPointHostSmallNew), new PropertyMetadata(false, OnIsOpenChanged));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="IsSelectionPersistent"/> property.
        /// </summary>
        public static readonly DependencyProperty IsSelectionPersistentProperty = DependencyProperty.Register(
            "IsSelectionPersistent", typeof(bool), typeof(DataPointHostSmallNew), new PropertyMetadata(true));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="SelectionMode"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            "SelectionMode", typeof(SelectionMode), typeof(DataPointHostSmallNew), new PropertyMetadata(SelectionMode.Extended));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="IsScrollBehaviorEnabled"/> property.
        /// </summary>
        public static readonly DependencyProperty IsScrollBehaviorEnabledProperty = DependencyProperty.Register(
            "IsScrollBehaviorEnabled", typeof(bool), typeof(DataPointHostSmallNew), new PropertyMetadata(true));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="CancelCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register(
            "CancelCommand", typeof(ICommand), typeof(DataPointHostSmallNew), new PropertyMetadata(null));

        /// <summary>
        /// The field represents the <see cref="DependencyProperty"/> instance for the <see cref="ViewModelName"/> property.
        /// </summary>
        public static readonly DependencyProperty ViewModelNameProperty = DependencyProperty.Register(
            "ViewModelName", typeof(string), typeof(DataPointHostSmallNew));
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointHostSmallNew"/> class.
        /// </summary>
        public DataPointHostSmallNew()
        {
            // Must run before the DataContext is assigned so the named XAML elements exist when
            // bindings resolve.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointHostSmallNew"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public DataPointHostSmallNew(IDataPointHostSmallViewModel viewModel)
            : this()
        {
            // The view model is set as DataContext; OnIsOpenChanged only forwards IsOpen when the
            // DataContext implements IDataPointHostSmallViewModel.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Null by default; callers must bind a command before expecting cancel to do
                // anything.
                return (ICommand)this.GetValue(CancelCommandProperty);
            }

            set
            {
                this.SetValue(CancelCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="ScrollViewer"/> scroll actions by means of middle button are enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is scroll by middle button behavior is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsScrollBehaviorEnabled
        {
            get
            {
                // Defaults to true, so middle-button scrolling is on unless explicitly disabled.
                return (bool)this.GetValue(IsScrollBehaviorEnabledProperty);
            }

            set
            {
                this.SetValue(IsScrollBehaviorEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is displayed in a popup.
        /// </summary>
        /// <remarks>
        /// This property will be replaced when the popup behavior is incorporated in the standard layout view.
        /// </remarks>
        public bool IsInPopup
        {
            get
            {
                // Defaults to false; a host that shows this control in a popup has to set it.
                return (bool)this.GetValue(IsInPopupProperty);
            }

            set
            {
                this.SetValue(IsInPopupProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the popup view is open (or collapses if used in a single view).
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Setting this raises OnIsOpenChanged, which pushes the value to the view model
                // and moves focus.
                return (bool)this.GetValue(IsOpenProperty);
            }

            set
            {
                this.SetValue(IsOpenProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data point selections may be persitent.
        /// </summary>
        /// <remarks>
        /// Persistent selections may survive after device changes and as such cause that the selection panel opens in the new
        /// context. If the added selected data points are not in the new context, they simply will be ignored.
        /// </remarks>
        public bool IsSelectionPersistent
        {
            get
            {
                // Defaults to true, so selections are kept across context changes unless disabled.
                return (bool)this.GetValue(IsSelectionPersistentProperty);
            }

            set
            {
                this.SetValue(IsSelectionPersistentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get
            {
                // Defaults to SelectionMode.Extended, allowing multiple data points to be
                // selected.
                return (SelectionMode)this.GetValue(SelectionModeProperty);
            }

            set
            {
                this.SetValue(SelectionModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the view model.
        /// </summary>
        public string ViewModelName
        {
            get
            {
                // No default is registered, so this is null until set.
                return (string)this.GetValue(ViewModelNameProperty);
            }

            set
            {
                this.SetValue(ViewModelNameProperty, value);
            }
        }

        /// <summary>
        /// Keeps the view model's IsOpen in step with the view and gives keyboard focus to the list
        /// when opening.
        /// </summary>
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as DataPointHostSmallNew;
            if (view == null)
            {
                return;
            }

            // Without a matching view model the change stays local to the view and focus is not
            // moved either.
            var viewModel = view.DataContext as IDataPointHostSmallViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Runs for both opening and closing, so the view model also learns when the view
            // closes.
            viewModel.IsOpen = view.IsOpen;
            // Focus is only moved on opening, and only if a ListBox is found among the visual
            // children; if none is found nothing happens.
            if (view.IsOpen && UiHelper.GetVisualChild<ListBox>(view) is ListBox listBox)
            {
                listBox.Focus();
                // Focus() alone may set only logical focus; Keyboard.Focus also gives the list
                // keyboard focus, so arrow keys work at once.
                Keyboard.Focus(listBox);
            }
        }
    }
}
