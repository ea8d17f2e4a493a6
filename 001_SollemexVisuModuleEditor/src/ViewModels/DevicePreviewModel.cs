namespace Sollemex.VisuModule.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Sollemex.VisuModule.Editor.Contracts.Public;
    using Sollemex.VisuModule.Editor.Preview;
    using Sollemex.VisuModule.Editor.Properties;
    using Selsatia.Sollemex.Universal;

    /// <summary>
    ///   Provides the information and behavior necessary to render a device preview.
    /// </summary>
    public class DevicePreviewModel : INotifyPropertyChanged
    {
        // ReSharper disable once RedundantNameQualifier
        /// <summary>
        ///   The command to run when an OpenMenuItem is requested.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand OpenMenuItemCommand = 
            new System.Windows.Input.RoutedUICommand();

        /// <summary>
        /// The root is fixed at construction. Its "HasChanged" notification is the only trigger for
        /// Refresh.
        /// </summary>
        private readonly MenuItem topLevelMenuItem;

        private IEnumerable<MenuItem> childMenuItems;
        private MenuItem parentMenuItem;
        private MenuItemTypes parentMenuItemType;

        private DevicePreviewLayout layout = DevicePreviewLayout.Phone;
        
        /// <summary>
        ///   Initializes a new instance of the <see cref="DevicePreviewModel" />.
        /// </summary>
        /// <param name="menuStructure">The menu structure.</param>
        public DevicePreviewModel(MenuItem menuStructure)
        {
            this.topLevelMenuItem = menuStructure;
            // This is a weak subscription on the root only, so changes raised by deeper items
            // reach the preview only if the root re-raises them.
            PropertyChangedEventManager.AddHandler(topLevelMenuItem, (sender, args) => this.Refresh(), "HasChanged");
            // The parent is set first because the ChildMenuItems setter changes it only when there
            // is a first child. With no children, the root stays the parent.
            this.ParentMenuItem = menuStructure;
            this.ChildMenuItems = menuStructure.Children;
            this.Layout = DevicePreviewLayout.Phone;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///   Gets the child menu items to display.
        /// </summary>
        public IEnumerable<MenuItem> ChildMenuItems
        {
            get
            {
                return this.childMenuItems;
            }
            
            private set
            {
                this.childMenuItems = value;
                this.OnPropertyChanged("ChildMenuItems");

                // The parent is taken from the first child, which assumes all children share one
                // parent. An empty list leaves the previous parent in place. A null list throws
                // here.
                var firstChild = this.childMenuItems.FirstOrDefault();
                if (firstChild != null)
                {
                    this.ParentMenuItem = firstChild.Parent;
                }
            }
        }

        /// <summary>
        ///   Gets the width of the canvas in Device Independent Pixels.
        /// </summary>
        public double TotalWidth
        {
            get
            {
                return this.Layout.TotalWidth;
            }
        }

        /// <summary>
        ///   Gets the height of the canvas in Device Independent Pixels.
        /// </summary>
        public double TotalHeight
        {
            get
            {
                return this.Layout.TotalHeight;
            }
        }

        /// <summary>
        ///   Gets the width of a tile in Device Independent Pixels.
        /// </summary>
        public double TileButtonWidth
        {
            get
            {
                return this.Layout.TileButtonWidth;
            }
        }

        /// <summary>
        ///   Gets the height of a tile in Device Independent Pixels.
        /// </summary>
        public double TileButtonHeight
        {
            get
            {
                return this.Layout.TileButtonHeight;
            }
        }

        /// <summary>
        ///   Gets the height of a row in Device Independent Pixels.
        /// </summary>
        public double RowButtonHeight
        {
            get
            {
                return this.Layout.RowButtonHeight;
            }
        }

        /// <summary>
        ///   Gets the name of the parent menu item to display in the header.
        /// </summary>
        public string Header
        {
            get
            {
                // Building and Menu levels show fixed labels. Every other level shows the parent's
                // own name.
                switch (this.ParentMenuItemType)
                {
                    case MenuItemTypes.Building:
                        return Resources.BuildingHeaderInDevicePreviewLabel;
                    case MenuItemTypes.Menu:
                        return Resources.MenuHeaderInDevicePreviewLabel;
                    default:
                        return this.ParentMenuItem.Name;
                }
            }
        }

        /// <summary>
        ///   Gets the model of the parent menu item.
        /// </summary>
        public MenuItem ParentMenuItem
        {
            get
            {
                return this.parentMenuItem;
            }

            private set
            {
                // The handler is detached from the old parent before switching, so only the
                // current parent's renames refresh the header.
                if (this.parentMenuItem != null)
                {
                    PropertyChangedEventManager.RemoveHandler(this.parentMenuItem, this.OnParentMenuItemNameChanged, "Name");
                }
                this.parentMenuItem = value;
                this.OnPropertyChanged("ParentMenuItem");
                // The value must not be null, because its type is read here.
                this.ParentMenuItemType = this.parentMenuItem.MenuItemType;
                this.OnPropertyChanged("IsParentNameVisible");
                this.OnPropertyChanged("FlattenedBuilding");
                this.OnPropertyChanged("Header");
                PropertyChangedEventManager.AddHandler(this.parentMenuItem, this.OnParentMenuItemNameChanged, "Name");
            }
        }

        /// <summary>
        ///   Gets the type of the parent menu item.
        /// </summary>
        public MenuItemTypes ParentMenuItemType
        {
            get
            {
                return this.parentMenuItemType;
            }

            private set
            {
                this.parentMenuItemType = value;
                this.OnPropertyChanged("ParentMenuItemType");
                this.OnPropertyChanged("Header");
            }
        }

        /// <summary>
        ///   Gets the model of the root menu item.
        /// </summary>
        public MenuItem TopLevelMenuItem
        {
            get
            {
                return this.topLevelMenuItem;
            }
        }

        /// <summary>
        ///   Gets the command to execute to navigate back up the model hierarchy.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                // A new command instance is created on every read. Going back is disabled only at
                // the Menu level.
                return new RelayCommand(this.GoBack, any => this.ParentMenuItemType != MenuItemTypes.Menu);
            }
        }

        /// <summary>
        ///   Gets the command to execute when a menu item is selected to open.
        /// </summary>
        public ICommand OpenMenuCommand
        {
            get
            {
                return new RelayCommand(
                    ignore => this.OpenMenuHandler(), 
                    ignore => this.CanOpenMenuHandler());
            }
        }

        /// <summary>
        ///   Gets or sets the layout preferences when rendering the preview.
        /// </summary>
        public DevicePreviewLayout Layout
        {
            get
            {
                return this.layout;
            }

            set
            {
                this.layout = value;
                this.OnPropertyChanged("TotalHeight");
                this.OnPropertyChanged("TotalWidth");
                this.OnPropertyChanged("TileButtonWidth");
                this.OnPropertyChanged("TileButtonHeight");
                this.OnPropertyChanged("RowButtonHeight");
            }
        }

        /// <summary>
        ///   Gets a value indicating whether the header shows the parent menu item name.
        /// </summary>
        public bool IsParentNameVisible
        {
            get
            {
                switch (this.ParentMenuItemType)
                {
                    case MenuItemTypes.Building:
                    case MenuItemTypes.Trade:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        ///   Gets the models, without channels, of the first building among the parent menu item and its ancestors.
        /// </summary>
        public IEnumerable<MenuItem> FlattenedBuilding
        {
            get
            {
                // The parent is checked first, then its ancestors in FlattenParents order. The
                // first building found is flattened without channels. With no building, an empty
                // list is returned.
                var systems = new[] { this.ParentMenuItem }.Concat(this.ParentMenuItem.FlattenParents());
                var channelBundle = systems.FirstOrDefault(item => item.MenuItemType == MenuItemTypes.Building);
                return channelBundle == null ? 
                    new List<MenuItem> { } : 
                    channelBundle.Flatten().Where(item => !item.IsChannel).ToList();
            }
        }

        /// <summary>
        ///   Executes the logic when a menu item is selected to open.
        /// </summary>
        public void OpenMenuHandler()
        {
            // Opening always starts from the top-level item. FindMenuItemToOpen then picks the
            // level to show.
            this.ExecuteOpenMenuItem(this.TopLevelMenuItem);
        }

        /// <summary>
        ///   Determines whether the menu item may be opened.
        /// </summary>
        /// <returns><c>true</c> if the menu item should open, otherwise <c>false</c>.</returns>
        public bool CanOpenMenuHandler()
        {
            return this.ParentMenuItemType != MenuItemTypes.Menu;
        }

        /// <summary>
        ///   For the specified menu item execute the expansion logic.
        /// </summary>
        /// <param name="menuItem">The menu item to open.</param>
        public void ExecuteOpenMenuItem(MenuItem menuItem)
        {
            menuItem = this.FindMenuItemToOpen(menuItem);
            
            // An item without children leaves the current view unchanged.
            if (menuItem.Children != null && menuItem.Children.Any())
            {
                this.ChildMenuItems = menuItem.Children;
            }
        }
        
        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///   Responds to events raised when the parent menu item name changes.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnParentMenuItemNameChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("Header");
        }
        
        /// <summary>
        /// A trade ancestor wins first. Then the item itself if it is a channel, then a channel
        /// ancestor, then the item itself if it is a building, then a building ancestor, and
        /// otherwise the item. For example, a channel under a trade opens the trade.
        /// </summary>
        private MenuItem FindMenuItemToOpen(MenuItem selectedMenuItem)
        {
            var parents = selectedMenuItem.FlattenParents().ToList();
            var trade = parents.FirstOrDefault(parent => parent.IsTrade);
            if (trade != null)
            {
                return trade;
            }

            if (selectedMenuItem.MenuItemType == MenuItemTypes.Channel)
            {
                return selectedMenuItem;
            }

            var channel = parents.FirstOrDefault(parent => parent.MenuItemType == MenuItemTypes.Channel);
            if (channel != null)
            {
                return channel;
            }

            if (selectedMenuItem.MenuItemType == MenuItemTypes.Building)
            {
                return selectedMenuItem;
            }

            var building = parents.FirstOrDefault(parent => parent.MenuItemType == MenuItemTypes.Building);
            if (building != null)
            {
                return building;
            }

            return selectedMenuItem;
        }

        /// <summary>
        /// Goes two levels up from the first child: the children's parent is the current level, and
        /// its parent is the level above. That level is then normalised through FindMenuItemToOpen.
        /// At the top, or with no children, nothing happens.
        /// </summary>
        private void GoBack(object arg)
        {
            var first = this.ChildMenuItems.FirstOrDefault();
            if (first != null)
            {
                var parent = first.Parent;
                if (parent != null)
                {
                    var greatParent = parent.Parent;
                    if (greatParent != null)
                    {
                        var toOpen = this.FindMenuItemToOpen(greatParent);
                        this.ChildMenuItems = toOpen.Children;
                    }
                }
            }
        }

        private void Refresh()
        {
            this.OnPropertyChanged("FlattenedBuilding");
            // Re-reads the current parent's children so additions and removals appear. If the list
            // is now empty, the parent stays as it was.
            this.ChildMenuItems = this.ParentMenuItem.Children;
        }
    }
}
