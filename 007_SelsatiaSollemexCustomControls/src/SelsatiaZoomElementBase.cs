namespace Selsatia.Sollemex.CustomControls;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Interactivity;
using Universal;

public class SelsatiaZoomElementBase : Control
{
    public static readonly RoutedEvent ZoomInEvent = EventManager.RegisterRoutedEvent("ZoomIn",
        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelsatiaZoomElementBase));

    /// <summary>
    ///     Identifies the <see cref="ZoomInCommand" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty ZoomInCommandProperty =
        DependencyProperty.Register("ZoomInCommand",
            typeof(ICommand), typeof(SelsatiaZoomElementBase),
            new FrameworkPropertyMetadata(ZoomInCommandChanged));

    /// <summary>
    ///     Identifies the <see cref="ActionOnMouseDown" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty ActionOnMouseDownProperty =
        DependencyProperty.Register("ActionOnMouseDown",
            typeof(bool), typeof(SelsatiaZoomElementBase));

    /// <summary>
    ///     Zoom in for the model.
    /// </summary>
    private Storyboard zoomInStoryBoard;

    /// <summary>
    ///     The saved command from <see cref="ZoomInCommandProperty" />.
    /// </summary>
    private RelayCommand zoomInCommand;

    public event RoutedEventHandler ZoomIn
    {
        add => AddHandler(ZoomInEvent, value);
        remove => RemoveHandler(ZoomInEvent, value);
    }

    public ICommand ZoomInCommand
    {
        get => (ICommand)GetValue(ZoomInCommandProperty);
        set => SetValue(ZoomInCommandProperty, value);
    }

    /// <summary>
    ///     Gets or sets if the Mousedown action should be performed.
    /// </summary>
    public bool ActionOnMouseDown 
    {
        get => (bool)GetValue(ActionOnMouseDownProperty);
        set => SetValue(ActionOnMouseDownProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }

        // Read once per template application; a storyboard resource added later is not picked up.
        zoomInStoryBoard = TryFindResource("ZoomInStoryboard") as Storyboard;
        zoomInCommand = ZoomInCommand as RelayCommand;

        SelsatiaListBoxItem listItem = this.GetVisualParent<SelsatiaListBoxItem>();
        if (listItem != null)
        {
            // Enter is received through the enclosing list box item, since the item rather than
            // this control holds keyboard focus.
            listItem.KeyDown += OnKeyDown;
        }

        // Handlers are added on every OnApplyTemplate call, so a re-templated control would zoom
        // more than once per input.
        MouseDoubleClick += OnMouseDoubleClick;
        MouseDown += OnMouseDown;
    }

    private static void ZoomInCommandChanged(DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs eventArgs)
    {
        if (dependencyObject is SelsatiaZoomElementBase { } @this)
        {
            if (eventArgs.NewValue != null)
            {
                @this.zoomInCommand = @this.ZoomInCommand as RelayCommand;
                if (@this.zoomInCommand != null)
                {
                    // Subscriptions left on the command by earlier users are cleared before this
                    // element attaches its own storyboard start.
                    @this.zoomInCommand.ClearCommandWasExecuted();
                    // The old command is never unsubscribed, so replacing the command leaves it
                    // pointing at this element.
                    @this.zoomInCommand.CommandWasExecuted += @this.BeginZoomInStoryBoard;
                }
            }
            else
            {
                @this.zoomInCommand = null;
            }
        }
    }

    /// <summary>
    ///     Begins a copy of the zoom in storyboard.
    ///     The zoom in command is executed when the storyboard has completed.
    /// </summary>
    private void BeginZoomInStoryBoard(object sender, EventArgs args)
    {
        if (zoomInStoryBoard != null)
        {
            // A clone is started each time because a frozen or already running storyboard cannot
            // get a new Completed handler; the field keeps the latest clone.
            zoomInStoryBoard = zoomInStoryBoard.Clone();
            zoomInStoryBoard.Completed += ZoomInStoryBoardCompleted;
            zoomInStoryBoard.Begin(this);
        }
    }

    private void ZoomInStoryBoardCompleted(object sender, EventArgs e)
    {
        // The command runs only after the animation finished, so the zoom-in happens on the
        // enlarged element.
        this.zoomInCommand?.ExecuteExternal();

        if (zoomInStoryBoard != null)
        {
            // Detached so a clone that is run again does not execute the command a second time.
            zoomInStoryBoard.Completed -= ZoomInStoryBoardCompleted;
        }
    }

    private void PerformZoomIn()
    {
        // CanExecute is checked once here; the command then runs later, after the storyboard,
        // without checking again.
        if (ZoomInCommand != null && ZoomInCommand.CanExecute(null))
        {
            if (zoomInStoryBoard != null)
            {
                BeginZoomInStoryBoard(this, EventArgs.Empty);
            }
            else
            {
                // Without a storyboard the command runs at once, through the same completion path.
                ZoomInStoryBoardCompleted(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///     Gets called when a key is pressed on the parent list box item.
    ///     Performs zoom in storyboard on the return key.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            this.PerformZoomIn();
        }
    }

    /// <summary>
    ///     Gets called when this control is double clicked with the left mouse button.
    ///     Performs zoom in storyboard.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
    private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
        {
            this.PerformZoomIn();
        }
    }

    /// <summary>
    ///     Gets called when the left mouse button is down and <see cref="ActionOnMouseDown" /> is set to true.
    ///     Performs zoom in storyboard.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Mouse-down is opt-in; with ActionOnMouseDown set, a double click fires the zoom from
        // both mouse-down and double-click.
        if (ActionOnMouseDown && e.ChangedButton == MouseButton.Left)
        {
            this.PerformZoomIn();
        }
    }
}
