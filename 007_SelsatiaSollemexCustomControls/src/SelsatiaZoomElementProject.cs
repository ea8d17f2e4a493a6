/*
 * A templated project tile that exposes bindable texts, tooltips, commands, an image and a
 * background, and drives in-place editing of its name and ID text boxes. OnApplyTemplate looks up
 * the named template parts and wires their events. When the tile sits in a SelsatiaListBoxItem, it
 * also hooks that item's F2 key and context-menu opening. A rename or change-ID request from a
 * menu item, the rename button or F2 sets a per-box flag, enables the box, focuses it and selects
 * its text. Return disables the box again; losing focus disables it and clears the flag. A left
 * mouse press inside PART_MainMenu selects and focuses the list item, then hands focus to the
 * menu.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selsatia.Sollemex.Interactivity;
using log4net;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// The class represents the project tile which is shown in the remote service.
    /// </summary>
    [TemplatePart(Name = "PART_TextBoxProjectName", Type = typeof(SelsatiaTextBox))]
    [TemplatePart(Name = "PART_TextBoxProjectId", Type = typeof(SelsatiaTextBox))]
    [TemplatePart(Name = "PART_ProjectImage", Type = typeof(Image))]
    [TemplatePart(Name = "PART_RemoteServiceImage", Type = typeof(Image))]
    [TemplatePart(Name = "PART_LabelRemoteServiceName", Type = typeof(Label))]
    [TemplatePart(Name = "PART_SettingsMenu", Type = typeof(SelsatiaMenu))]
    [TemplatePart(Name = "PART_MainMenu", Type = typeof(SelsatiaMenu))]
    [TemplatePart(Name = "PART_RenameMenuItem", Type = typeof(SelsatiaMenuItem))]
    [TemplatePart(Name = "PART_ActivateChangeProjectIdMenuItem", Type = typeof(SelsatiaMenuItem))]
    [TemplatePart(Name = "PART_ButtonActivateRename", Type = typeof(SelsatiaButton))]
    public class SelsatiaZoomElementProject : SelsatiaZoomElementBase
    {

        /// <summary>
        /// Binds two-way by default, so a plain binding on ProjectName writes edits back to its
        /// source without stating a mode; the default value is an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty ProjectNameProperty =
            DependencyProperty.Register("ProjectName", typeof(string), typeof(SelsatiaZoomElementProject), new FrameworkPropertyMetadata(String.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to an empty string. Properties registered without metadata default to null, or
        /// to false in the case of ProjectConnected.
        /// </summary>
        public static readonly DependencyProperty VersionTextProperty =
            DependencyProperty.Register("VersionText", typeof(string), typeof(SelsatiaZoomElementProject), new FrameworkPropertyMetadata(String.Empty));

        public static readonly DependencyProperty MenuTextOpenInNewWindowProperty =
            DependencyProperty.Register("MenuTextOpenInNewWindow", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextRenameProperty =
            DependencyProperty.Register("MenuTextRename", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextChangeProjectIdProperty =
            DependencyProperty.Register("MenuTextChangeProjectId", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextOpenProjectProperty = 
            DependencyProperty.Register("MenuTextOpenProject", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextDuplicateProperty = 
            DependencyProperty.Register("MenuTextDuplicate", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextDuplicateAsNewProperty =
            DependencyProperty.Register("MenuTextDuplicateAsNew", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextDeleteProjectProperty = 
            DependencyProperty.Register("MenuTextDeleteProject", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextExportWithPasswordsProperty = 
            DependencyProperty.Register("MenuTextExportWithPasswords", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextExportWithoutPasswordsProperty = 
            DependencyProperty.Register("MenuTextExportWithoutPasswords", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty TooltipChangeProjectTileColorProperty =
            DependencyProperty.Register("TooltipChangeProjectTileColor", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty TooltipEditProjectNameProperty =
            DependencyProperty.Register("TooltipEditProjectName", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty TooltipOpenMenuProperty =
            DependencyProperty.Register("TooltipOpenMenu", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty MenuTextRemoveFromListProperty = 
            DependencyProperty.Register("MenuTextRemoveFromList", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty RemoteServiceImageProperty =
            DependencyProperty.Register("RemoteServiceImage", typeof(ImageSource), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty ProjectIdProperty =
            DependencyProperty.Register("ProjectId", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty RemoteServiceNameProperty =
            DependencyProperty.Register("RemoteServiceName", typeof(string), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty ProjectConnectedProperty =
            DependencyProperty.Register("ProjectConnected", typeof(bool), typeof(SelsatiaZoomElementProject));

        /// <summary>
        /// The command properties are only stored on the tile; no code in this class executes them
        /// or queries CanExecute.
        /// </summary>
        public static readonly DependencyProperty ExportWithPasswordsCommandProperty =
            DependencyProperty.Register("ExportWithPasswordsCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty ExportWithoutPasswordsCommandProperty =
            DependencyProperty.Register("ExportWithoutPasswordsCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty RemoveFromListCommandProperty = 
            DependencyProperty.Register("RemoveFromListCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty DeleteProjectCommandProperty = 
            DependencyProperty.Register("DeleteProjectCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty ConnectToServiceCommandProperty =
            DependencyProperty.Register("ConnectToServiceCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        public static readonly DependencyProperty ChangeColorCommandProperty =
           DependencyProperty.Register("ChangeColorCommand", typeof(ICommand), typeof(SelsatiaZoomElementProject));

        /// <summary>
        /// Registered with SelsatiaZoomElementBase as owner, not this class; the default brush is
        /// Beige and the property binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty ZoomBackgroundProperty =
            DependencyProperty.Register("ZoomBackground", typeof(Brush), typeof(SelsatiaZoomElementBase), new FrameworkPropertyMetadata(Brushes.Beige, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Also registered with SelsatiaZoomElementBase as owner, unlike the other properties of
        /// this class.
        /// </summary>
        public static readonly DependencyProperty OpenProjectInNewWindowCommandProperty =
            DependencyProperty.Register("OpenProjectInNewWindowCommand", typeof(ICommand),
                typeof(SelsatiaZoomElementBase));

        public static readonly DependencyProperty ProjectDuplicatingHintTextProperty =
            DependencyProperty.Register("ProjectDuplicatingHintText", typeof(string), typeof(SelsatiaZoomElementProject));

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings, styles and XAML
        /// reach the registered properties directly, so any logic added to a wrapper would be
        /// bypassed by them.
        /// </summary>
        public ICommand RemoveFromListCommand
        {
            get
            {
                return (ICommand)GetValue(RemoveFromListCommandProperty);
            }

            set
            {
                SetValue(RemoveFromListCommandProperty, value);
            }
        }

        public ICommand ExportWithPasswordsCommand
        {
            get
            {
                return (ICommand)GetValue(ExportWithPasswordsCommandProperty);
            }

            set
            {
                SetValue(ExportWithPasswordsCommandProperty, value);
            }
        }

        public ICommand ExportWithoutPasswordsCommand
        {
            get
            {
                return (ICommand)GetValue(ExportWithoutPasswordsCommandProperty);
            }

            set
            {
                SetValue(ExportWithoutPasswordsCommandProperty, value);
            }
        }

        public ICommand DeleteProjectCommand
        {
            get
            {
                return (ICommand)GetValue(DeleteProjectCommandProperty);
            }

            set
            {
                SetValue(DeleteProjectCommandProperty, value);
            }
        }

        public ICommand ConnectToServiceCommand
        {
            get
            {
                return (ICommand)GetValue(ConnectToServiceCommandProperty);
            }

            set
            {
                SetValue(ConnectToServiceCommandProperty, value);
            }
        }

        public ICommand ChangeColorCommand
        {
            get
            {
                return (ICommand)GetValue(ChangeColorCommandProperty);
            }

            set
            {
                SetValue(ChangeColorCommandProperty, value);
            }
        }

        public string ProjectName
        {
            get
            {
                return (string)GetValue(ProjectNameProperty);
            }

            set
            {
                SetValue(ProjectNameProperty, value);
            }
        }

        public string VersionText
        {
            get
            {
                return (string)GetValue(VersionTextProperty);
            }

            set
            {
                SetValue(VersionTextProperty, value);
            }
        }

        public bool ProjectConnected
        {
            get
            {
                return (bool)GetValue(ProjectConnectedProperty);
            }

            set
            {
                SetValue(ProjectConnectedProperty, value);
            }
        }

        public ImageSource RemoteServiceImage
        {
            get
            {
                return (ImageSource)GetValue(RemoteServiceImageProperty);
            }

            set
            {
                SetValue(RemoteServiceImageProperty, value);
            }
        }

        public string ProjectId
        {
            get
            {
                return (string)GetValue(ProjectIdProperty);
            }

            set
            {
                SetValue(ProjectIdProperty, value);
            }
        }

        public string MenuTextOpenInNewWindow
        {
            get
            {
                return (string)GetValue(MenuTextOpenInNewWindowProperty);
            }

            set
            {
                SetValue(MenuTextOpenInNewWindowProperty, value);
            }
        }

        public string MenuTextRename
        {
            get
            {
                return (string)GetValue(MenuTextRenameProperty);
            }

            set
            {
                SetValue(MenuTextRenameProperty, value);
            }
        }

        public string MenuTextChangeProjectId
        {
            get
            {
                return (string)GetValue(MenuTextChangeProjectIdProperty);
            }

            set
            {
                SetValue(MenuTextChangeProjectIdProperty, value);
            }
        }

        public string MenuTextOpenProject
        {
            get
            {
                return (string)GetValue(MenuTextOpenProjectProperty);
            }

            set
            {
                SetValue(MenuTextOpenProjectProperty, value);
            }
        }

        public string MenuTextDuplicate
        {
            get
            {
                return (string)GetValue(MenuTextDuplicateProperty);
            }

            set
            {
                SetValue(MenuTextDuplicateProperty, value);
            }
        }

        public string MenuTextDuplicateAsNew
        {
            get
            {
                return (string)GetValue(MenuTextDuplicateAsNewProperty);
            }

            set
            {
                SetValue(MenuTextDuplicateAsNewProperty, value);
            }
        }

        public string MenuTextDeleteProject
        {
            get
            {
                return (string)GetValue(MenuTextDeleteProjectProperty);
            }

            set
            {
                SetValue(MenuTextDeleteProjectProperty, value);
            }
        }

        public string MenuTextExportWithPasswords
        {
            get
            {
                return (string)GetValue(MenuTextExportWithPasswordsProperty);
            }

            set
            {
                SetValue(MenuTextExportWithPasswordsProperty, value);
            }
        }

        public string MenuTextExportWithoutPasswords
        {
            get
            {
                return (string)GetValue(MenuTextExportWithoutPasswordsProperty);
            }

            set
            {
                SetValue(MenuTextExportWithoutPasswordsProperty, value);
            }
        }

        public string TooltipEditProjectName
        {
            get
            {
                return (string)GetValue(TooltipEditProjectNameProperty);
            }

            set
            {
                SetValue(TooltipEditProjectNameProperty, value);
            }
        }

        public string TooltipChangeProjectTileColor
        {
            get
            {
                return (string)GetValue(TooltipChangeProjectTileColorProperty);
            }

            set
            {
                SetValue(TooltipChangeProjectTileColorProperty, value);
            }
        }

        public string TooltipOpenMenu
        {
            get
            {
                return (string)GetValue(TooltipOpenMenuProperty);
            }

            set
            {
                SetValue(TooltipOpenMenuProperty, value);
            }
        }

        public string MenuTextRemoveFromList
        {
            get
            {
                return (string)GetValue(MenuTextRemoveFromListProperty);
            }

            set
            {
                SetValue(MenuTextRemoveFromListProperty, value);
            }
        }


        public string RemoteServiceName
        {
            get { return (string)GetValue(RemoteServiceNameProperty); }
            set { SetValue(RemoteServiceNameProperty, value); }
        }

        public ICommand OpenProjectInNewWindowCommand
        {
            get
            {
                return (ICommand)GetValue(OpenProjectInNewWindowCommandProperty);
            }

            set
            {
                SetValue(OpenProjectInNewWindowCommandProperty, value);
            }
        }

        public Brush ZoomBackground
        {
            get
            {
                return (Brush)GetValue(ZoomBackgroundProperty);
            }

            set
            {
                SetValue(ZoomBackgroundProperty, value);
            }
        }

        public string ProjectDuplicatingHintText
        {
            get
            {
                return (string)GetValue(ProjectDuplicatingHintTextProperty);
            }

            set
            {
                SetValue(ProjectDuplicatingHintTextProperty, value);
            }
        }

        /// <summary>
        /// Filled in by OnApplyTemplate from PART_TextBoxProjectName, and null when the template
        /// has no such part. The name-box event handlers are only attached when the box was found.
        /// </summary>
        public SelsatiaTextBox ProjectNameTextBox { get; set; }
        public SelsatiaTextBox ProjectIdTextBox { get; set; }

        /// <summary>
        /// Marks that an edit of the ID box was requested. SelectTextProjectId sets it; it is
        /// cleared by the IsEnabledChanged handler once that handler has focused the box, or when
        /// the box loses focus. RenameMenuItemClicked plays the same role for the name box.
        /// </summary>
        private bool ActivateChangeProjectIdMenuItemClicked { get; set; }
        private bool RenameMenuItemClicked { get; set; }
        private SelsatiaButton RenameButton { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // F2 and the context menu are taken from the surrounding list item, so they only work
            // when the tile is hosted in a SelsatiaListBoxItem.
            SelsatiaListBoxItem selsatiaListBoxItem = UiHelper.GetVisualParent<SelsatiaListBoxItem>(this);
            if (selsatiaListBoxItem != null)
            {
                selsatiaListBoxItem.KeyDown += OnKeyDown;
                selsatiaListBoxItem.ContextMenuOpening += VisualParentContextMenuOpening;
            }

            // FindName returns null for any part the template lacks, and each null part just gets
            // no handler below.
            SelsatiaMenuItem renameMenuItem = Template.FindName("PART_RenameMenuItem", this) as SelsatiaMenuItem;
            SelsatiaMenuItem activateChangeProjectIdMenuItem = Template.FindName("PART_ActivateChangeProjectIdMenuItem", this) as SelsatiaMenuItem;

            ProjectNameTextBox = Template.FindName("PART_TextBoxProjectName", this) as SelsatiaTextBox;
            ProjectIdTextBox = Template.FindName("PART_TextBoxProjectId", this) as SelsatiaTextBox;

            // A preview event tunnels from the root toward the element under the pointer, so the
            // tile sees the press before any child element handles it.
            PreviewMouseLeftButtonDown += SelsatiaZoomElementProjectPreviewMouseLeftButtonDown;

            if (renameMenuItem != null)
            {
                renameMenuItem.Click += RenameMenuItemClick;
            }

            if (activateChangeProjectIdMenuItem != null)
            {
            // Uses the same handler that VisualParentContextMenuOpening attaches to the context
            // menu's change-ID item.
            activateChangeProjectIdMenuItem.Click += ActivateChangeProjectIdMenuItemClick;

            }

            // Enabling the box, Return and losing focus are the three events that move the name
            // box into and out of edit mode.
            if (ProjectNameTextBox != null)
            {
                ProjectNameTextBox.IsEnabledChanged += ProjectNameTextBoxIsEnabledChanged;
                ProjectNameTextBox.LostFocus += ProjectNameTextBoxLostFocus;
                ProjectNameTextBox.PreviewKeyDown += ProjectNameTextBoxPreviewKeyDown;
            }

            if (ProjectIdTextBox != null)
            {
                ProjectIdTextBox.IsEnabledChanged += ProjectIdTextBoxIsEnabledChanged;
                ProjectIdTextBox.LostFocus += ProjectIdTextBoxLostFocus;
                ProjectIdTextBox.PreviewKeyDown += ProjectIdTextBoxPreviewKeyDown;
            }

            RenameButton = Template.FindName("PART_ButtonActivateRename", this) as SelsatiaButton;
            if (RenameButton != null)
            {
                // The rename button, the rename menu items and F2 all end in
                // SelectTextProjectName.
                RenameButton.Click += RenameButtonClick;
            }
        }

        private void SelsatiaZoomElementProjectPreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            // Presses whose source is a Run, an inline text element rather than a visual, are
            // ignored before any ancestor search.
            if (e.OriginalSource is Run)
            {
                return;
            }

            // Walks the visual ancestors of the press source and takes the first SelsatiaMenu
            // named PART_MainMenu. A press anywhere else in the tile leaves this handler without
            // doing anything.
            var selsatiaMenu = UiHelper.GetVisualParents<SelsatiaMenu>(e.OriginalSource).FirstOrDefault(m => m.Name == "PART_MainMenu");

            if (selsatiaMenu != null)
            {
                // Only reached when PART_MainMenu is an ancestor of the click source; the list
                // item is only selected when the tile sits in a SelsatiaListBoxItem.
                SelsatiaListBoxItem selsatiaListBoxItem = UiHelper.GetVisualParent<SelsatiaListBoxItem>(this);
                if (selsatiaListBoxItem != null)
                {
                    selsatiaListBoxItem.IsSelected = true;
                    selsatiaListBoxItem.Focus();
                }

                // Menu focus goes through the dispatch helper at Background priority, which ranks
                // below input handling, instead of being set now while the list item is still
                // taking focus.
                Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() =>
                {
                    selsatiaMenu.Focus();
                }, DispatcherPriority.Background, true);
            }
        }

        /// <summary>
        /// Runs when the enclosing list item is about to open its context menu. It connects that
        /// menu's rename and change-ID items to the same click handlers the template's own menu
        /// items use.
        /// </summary>
        private void VisualParentContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var listBoxItem = sender as SelsatiaListBoxItem;

            if (listBoxItem == null)
            {
                return;
            }

            // Only direct items of the context menu that are SelsatiaMenuItem are examined, so
            // items inside submenus are never hooked. A Click handler is added on every opening of
            // the menu.
            foreach (var menuItem in listBoxItem.ContextMenu.Items.OfType<SelsatiaMenuItem>())
            {
                // The rename item is matched by the name PART_RenameMenuItemContext, while the
                // change-ID item is matched by the same name as the template part.
                if (menuItem.Name == "PART_RenameMenuItemContext")
                {
                    menuItem.Click += RenameMenuItemClick;

                }

                if (menuItem.Name == "PART_ActivateChangeProjectIdMenuItem")
                {
                    menuItem.Click += ActivateChangeProjectIdMenuItemClick;
                }
            }


        }

        private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // F2 that reaches the list item's KeyDown starts the same rename as the menu item and
            // the rename button.
            if (keyEventArgs.Key == Key.F2)
            {
                SelectTextProjectName();
            }
        }

        private void ProjectNameTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only key presses that originate in a SelsatiaTextBox are acted on.
            if (!(e.OriginalSource is SelsatiaTextBox))
            {
                return;
            }

            // Return ends edit mode by disabling the box. Marking the event handled keeps the text
            // box and its parents from receiving this key press.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                ProjectNameTextBox.IsEnabled = false;
                e.Handled = true;
            }
        }

        private void ProjectNameTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box also ends edit mode. Clearing the flag stops a later IsEnabled
            // change that did not come from a rename request from pulling focus back into the box.
            ProjectNameTextBox.IsEnabled = false;
            RenameMenuItemClicked = false;
        }


        private void RenameButtonClick(object sender, RoutedEventArgs e)
        {
            SelectTextProjectName();
        }

        /// <summary>
        /// When SelectTextProjectName enables a disabled box, this handler runs inside that
        /// assignment. It focuses the box, selects all the text and clears the flag, so only the
        /// first enable after a request acts.
        /// </summary>
        private void ProjectNameTextBoxIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ProjectNameTextBox.IsEnabled && RenameMenuItemClicked)
            {
                ProjectNameTextBox.Focus();
                ProjectNameTextBox.SelectAll();

                RenameMenuItemClicked = false;
            }
        }

        private void RenameMenuItemClick(object sender, RoutedEventArgs e)
        {
            SelectTextProjectName();
        }

        /// <summary>
        /// The flag is set before IsEnabled so the IsEnabledChanged handler sees it. If the box was
        /// disabled, enabling it runs that handler, which focuses and selects, and the calls below
        /// then focus and select again. If the box was already enabled, no change event fires and
        /// the flag stays set until the box loses focus.
        /// </summary>
        private void SelectTextProjectName()
        {
            RenameMenuItemClicked = true;

            if (ProjectNameTextBox != null)
            {
                ProjectNameTextBox.IsEnabled = true;
                ProjectNameTextBox.Focus();
                ProjectNameTextBox.SelectAll();
            }
        }

        private void ProjectIdTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(e.OriginalSource is SelsatiaTextBox))
            {
                return;
            }

            // Return handling for the ID box, matching the name box: disable the box and stop the
            // key press from going further.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                ProjectIdTextBox.IsEnabled = false;
                e.Handled = true;
            }
        }

        private void ProjectIdTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Ends ID editing on focus loss and clears the change-ID flag, in the same way as the
            // name box.
            ProjectIdTextBox.IsEnabled = false;
            ActivateChangeProjectIdMenuItemClicked = false;
        }

        private void ProjectIdTextBoxIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on the first enable after a change-ID request, then clears the flag.
            if (ProjectIdTextBox.IsEnabled && ActivateChangeProjectIdMenuItemClicked)
            {
                ProjectIdTextBox.Focus();
                ProjectIdTextBox.SelectAll();

                ActivateChangeProjectIdMenuItemClicked = false;
            }
        }

        private void ActivateChangeProjectIdMenuItemClick(object sender, RoutedEventArgs e)
        {
            SelectTextProjectId();
        }

        /// <summary>
        /// Works like SelectTextProjectName for the ID box. ActivateChangeProjectIdMenuItemClicked
        /// is set before enabling, so the IsEnabledChanged handler that runs during that assignment
        /// can act on it.
        /// </summary>
        private void SelectTextProjectId()
        {
            ActivateChangeProjectIdMenuItemClicked = true;

            if (ProjectIdTextBox != null)
            {
                ProjectIdTextBox.IsEnabled = true;
                ProjectIdTextBox.Focus();
                ProjectIdTextBox.SelectAll();
            }
        }
    }
}
