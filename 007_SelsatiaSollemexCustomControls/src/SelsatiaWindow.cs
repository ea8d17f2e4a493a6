namespace Selsatia.Sollemex.CustomControls;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Interactivity;
using Universal;
using Button = System.Windows.Controls.Button;
using ContentControl = System.Windows.Controls.ContentControl;

[TemplatePart(Name = "PART_ContentControl", Type = typeof(ContentControl))]
public class SelsatiaWindow : SelsatiaWindowBase
{
    public enum WindowSize
    {
        Standard,
        Medium,
        Large,
        XLarge,
        XxLarge,
        XxxLarge,
        Maximum
    }

    /// <summary>Identifies the <see cref="Size" /> dependency property</summary>
    public static readonly DependencyProperty SizeProperty =
        DependencyProperty.Register("Size", typeof(WindowSize), typeof(SelsatiaWindowBase),
            new PropertyMetadata(WindowSize.Standard));

    private const double DialogWidthDefault = 500.0;
    private const double WindowMargin = 20.0; // use a margin to prevent window from filling the whole screen.

    /// <summary>
    /// Maximum deliberately maps to the default width key; it is only used as a fallback when no
    /// main window exists to measure against.
    /// </summary>
    private static readonly IDictionary<WindowSize, string> WindowSizeKeys =
        new[]
        {
            new { sizeKey = WindowSize.Standard, styleKey = "SelsatiaDialogWidthDefault" },
            new { sizeKey = WindowSize.Medium, styleKey = "SelsatiaDialogWidthMedium" },
            new { sizeKey = WindowSize.Large, styleKey = "SelsatiaDialogWidthLarge" },
            new { sizeKey = WindowSize.XLarge, styleKey = "SelsatiaDialogWidthXLarge" },
            new { sizeKey = WindowSize.XxLarge, styleKey = "SelsatiaDialogWidthXxLarge" },
            new { sizeKey = WindowSize.XxxLarge, styleKey = "SelsatiaDialogWidthXxxLarge" },
            new { sizeKey = WindowSize.Maximum, styleKey = "SelsatiaDialogWidthDefault" }
        }
            .ToDictionary(entry => entry.sizeKey, entry => entry.styleKey);

    static SelsatiaWindow()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaWindow), new FrameworkPropertyMetadata(typeof(SelsatiaWindow)));
    }

    public SelsatiaWindow()
    {
        // sets owner of the ribbon to mainwindow as default to prevent creating windows of kind "Window" 
        if (Owner == null && this != Application.Current.MainWindow)
        {
            Owner = Application.Current.MainWindow;
        }

        // Without an owner (for the main window, or when no main window exists yet) CenterOwner
        // falls back to the manual start position.
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }

    /// <summary>
    ///     Gets or sets the Size of the <see cref="SelsatiaWindow" />.
    /// </summary>
    public WindowSize Size
    {
        get => (WindowSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>
    ///     Method is called by the close button. Directly connected to the button's click event.
    /// </summary>
    public virtual void CancelButtonClick(object sender, RoutedEventArgs e)
    {
        // if we have a DialogBaseViewModel then gracefully close the dialog via this view model otherwise just close the window
        if (DataContext is DialogViewModelBase<MessageDialogCommand> viewModelBase)
        {
            // Closing through the view model lets it set its result; a window whose DataContext is
            // any other type is simply closed.
            viewModelBase.Close(null);
        }
        else
        {
            Close();
        }
    }

    public override void OnApplyTemplate()
    {
        // Always call the base method. That's especially important because button click eventhandlers are set this way!
        // see http://windowsclient.net/learn/video.aspx?v=70189
        base.OnApplyTemplate();

        if (Template != null)
        {
            // get the content control from the template. this will be the content!
            if (Template.FindName("PART_ContentControl", this) is ContentControl contentControl)
            {
                // The window's own Content is moved into the template part, so the template
                // decides where it appears.
                contentControl.Content = Content;
                
                // The cancel button of a user control is not accessible in IsCancel. 
                // So we search one level deeper.
                // If IsCancel was true, pressing ESC would close this window and not be handled by
                // OnCancel(s,e) in UserControl.
                Button buttonCancel = (contentControl.Content as FrameworkElement)?.FindName("buttonCancel") as Button;
                // Only visual children that already exist when the template is applied are
                // searched; buttons created later are not hooked.
                Button cancelButton = (contentControl.Content as FrameworkElement)?.GetVisualChildren<Button>().FirstOrDefault(b => b.IsCancel);
                if (cancelButton != null)
                {
                    cancelButton.Click += CancelButtonClick;
                }

                if (buttonCancel != null)
                {
                    buttonCancel.Click += CancelButtonClick;
                }
            }
        }

        // If Maximum is set, the size of the DialogWindow is determined, due to the height and width size of the MainWindow.
        if (Size == WindowSize.Maximum)
        {
            MinHeight = (double)FindResource("SelsatiaDialogMinHeight");
            MinWidth = (double)FindResource("SelsatiaDialogWidthXxLarge");
            // The Maximum minimum width depends on the main window's final layout, so it is
            // computed only after Loaded instead of here.
            Loaded += SelsatiaWindowLoaded;
        }
        else
        {
            MinHeight = (double)FindResource("SelsatiaDialogMinHeight");
            MaxHeight = (double)FindResource("SelsatiaDialogMaxHeight");
        }

        // Width must be set before height; both read the main window's ActualWidth/ActualHeight,
        // which is 0 before that window has been laid out.
        SetWidthValues();
        SetHeightValues();
    }

    private void SelsatiaWindowLoaded(object sender, RoutedEventArgs e)
    {
        CalculateMinWidthForMaximum();
    }

    /// <summary>
    /// Calculates the MinWidth value depends on the parent-Window of the Dialog. This is for Window of Size = Maximum.
    /// In this specific case it is necessary to find out if the MinWidth of the Dialog is smaller than the Width 
    /// of the parent-Window.
    /// </summary>
    private void CalculateMinWidthForMaximum()
    {
        // Calculate value for MinWidth
        double? minWidthParentForMinWidthDialog = Application.Current.MainWindow?.ActualWidth - WindowMargin;
        double minWidthDialog = MinWidth;
        // A lifted comparison with null is false, so the HasValue check adds nothing; with no main
        // window the else branch pins MinWidth to Width.
        if (minWidthParentForMinWidthDialog < minWidthDialog && minWidthParentForMinWidthDialog.HasValue)
        {
            // Main window narrower than the XxLarge minimum: keep XxLarge, even though the dialog
            // then exceeds the main window width.
            MinWidth = (double)FindResource("SelsatiaDialogWidthXxLarge");
        }
        else
        {
            // Otherwise the minimum is fixed to the current width, so a Maximum dialog cannot be
            // shrunk horizontally.
            MinWidth = Width;
        }
    }

    /// <summary>
    /// This Method sets the Values for the Height-Settings of the DialogWindow. Due to that the Dialog doesn't
    /// conflict with the UI of the Parent-Window (witch is in most cases the MainWindow of the Application).
    /// </summary>
    private void SetHeightValues()
    {
        // Calculate MaximumHeight, due to the MainWindow to minimize the overlapping.
        double? maxHeightParentForMaxHeightDialog = Application.Current.MainWindow?.ActualHeight - WindowMargin;
        double maxHeightDialog = MaxHeight;
        double? maxHeightParentForHeightDialog = Application.Current.MainWindow?.ActualHeight - WindowMargin;
        double heightDialog = Height;
        // Either bound exceeding the main window height minus 20 clamps both; e.g. main window 700
        // high gives MaxHeight and Height 680. Both operands are the same value, computed twice.
        if ((maxHeightParentForMaxHeightDialog < maxHeightDialog || maxHeightParentForHeightDialog < heightDialog) &&
            maxHeightParentForMaxHeightDialog > 0)
        {
            // reset MaximumHeight to new value if Height too big
            MaxHeight = maxHeightDialog = Application.Current.MainWindow.ActualHeight - WindowMargin;
            Height = maxHeightDialog;

            if (Size == WindowSize.Maximum)
            {
                // Without a MinHeight a resizable Maximum window would grow too large, so min and
                // max height are pinned to the same value.
                MinHeight = MaxHeight; // wird kein MinHeight angegeben, ändert sich ein window mit CanResize zu groß
            }
        }
    }

    /// <summary>
    /// Sets the Values for the Width-Settings of the DialogWindow. Due to that the Dialog doesn't
    /// conflict with the UI of the Parent-Window (witch is in most cases the MainWindow of the Application).
    /// </summary>
    private void SetWidthValues()
    {
        // If Size-Value sets to Maximum, the size of the Dialog is determined and getting updated with the 
        // resized MainWindow Size. 
        double maxWidth = Size == WindowSize.Maximum
            ? CalculateMaxWidth(Application.Current.MainWindow?.ActualWidth ??
                                GetSizeFromResource(WindowSize.Maximum))
            : CalculateMaxWidth(GetSizeFromResource(Size));

        // Width equals MaxWidth, so every dialog opens at its largest allowed width.
        double definiteWidth = maxWidth;

        MaxWidth = maxWidth;
        Width = definiteWidth;
    }

    /// <summary>
    ///     Checks if the current set value is smaller than the width value of the MainWindow. 
    /// </summary>
    /// <param name="defaultValue">The current defaultValue, which forms the parameter for dispatching the available MaximumWidth.</param>
    /// <returns>Returns the available maximum width value - if set (Default) or the calculated value.</returns>
    private double CalculateMaxWidth(double defaultValue)
    {
        // With no main window the comparison is false and the resource value is returned
        // unchanged.
        double? availableWidth = Application.Current.MainWindow?.ActualWidth - WindowMargin;
        if (availableWidth < defaultValue && availableWidth > 0)
        {
            // reset MaximumWidth to new value if Width too big
            return availableWidth.Value;
        }

        return defaultValue;
    }

    /// <summary>
    /// Retrieves the Size of the dialog windows from the resourcen lookup in Application.xaml. This is for further updating
    /// the Values on resizing the MainWindow. 
    /// </summary>
    /// <param name="sizeEnum">contains the key for the relevant entry of the </param>
    /// <returns>The value for the dialog size on the current run. If no values where found on the resources lookup
    /// it will return the default value <c>DialogWidthDefault</c>.</returns>
    private double GetSizeFromResource(WindowSize sizeEnum)
    {
        double resourceSize;
        // FindResource throws for a missing key; the fallback below covers only a resource that
        // exists but is not a double.
        object foundResource = FindResource(WindowSizeKeys[sizeEnum]);

        if (foundResource is double size)
        {
            resourceSize = size;
        }
        else
        {
            // The fallback of 500 is not clamped against the main window when it comes from this
            // branch.
            return DialogWidthDefault;
        }

        return resourceSize;
    }
}
