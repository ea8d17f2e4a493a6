/*
 * Holds one node of the editable visualization menu tree, with its type, name, identifiers and
 * ordered children, and raises change notifications for binding. Each child keeps a Parent link,
 * so Root, IsInsideOfATrade and FlattenParents walk upward while Flatten walks downward, depth
 * first. The structural edits AppendChild, RawAddChild, RemoveChild and SetIndex raise HasChanged
 * on the node and on every ancestor, so a listener on the root hears about any change below it.
 * AppendChild, RemoveChild and SetIndex also keep each sibling's Index equal to its list position.
 * Type checks such as IsTrade, IsChannel and MustBeAssociated decide what may be moved or dropped,
 * and what is reported as unassociated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using Selsatia.Sollemex.Universal.Interfaces;

using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Operations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Preview
{
    public class MenuItem : INotifyPropertyChanged
    {
        /// <summary>
        /// BubbleUpHasChanged raises this name, but the class has no property called HasChanged, so
        /// listeners must compare against this constant.
        /// </summary>
        public const string HasChangedPropertyName = "HasChanged";

        /// <summary>
        /// Keeps view-only state such as selection apart from the tree data.
        /// </summary>
        private readonly ViewModelProperties viewModelProperties = new ViewModelProperties();

        private readonly MenuItemTypes type;
        private readonly ObservableCollection<MenuItem> children;

        private string name;

        private MenuItemNotifier notifier;

        public MenuItem(string name, IEnumerable<MenuItem> children, MenuItemTypes type, string path = null)
        {
            this.name = name;

            // Children are sorted by their current Index before they are stored, so input with
            // indices 2, 0, 1 ends up in list order 0, 1, 2; the Index values themselves are not
            // rewritten here.
            this.children = children != null
                ? new ObservableCollection<MenuItem>(children.OrderBy(child => child.Index).ToList())
                : new ObservableCollection<MenuItem>();
            if (children != null)
            {
                foreach (var child in this.children)
                {
                    // Links each child back to this node so that upward walks such as Root and
                    // FlattenParents work.
                    child.Parent = this;
                }
            }

            this.type = type;
            Path = path;
        }

        public MenuItem(IIdObject associationTargetId, string name, IEnumerable<MenuItem> children, MenuItemTypes type, string path = null)
            : this(name, children, type, path)
        {
            AssociationTargetId = associationTargetId;
        }

        public MenuItem(IIdObject id, IIdObject associationTargetId, string name, IEnumerable<MenuItem> children, MenuItemTypes type, string path)
            : this(associationTargetId, name, children, type, path)
        {
            Id = id;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MenuItem Parent { get; private set; }

        public IIdObject Id { get; set; }

        public IIdObject AssociationTargetId { get; set; }

        public bool UserModified { get; set; }

        public Guid LinkId { get; set; }

        public bool IsSelected
        {
            get
            {
                return this.viewModelProperties.IsSelected;
            }

            set
            {
                this.viewModelProperties.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public MenuItemTypes MenuItemType
        {
            get
            {
                return type;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public String Path { get; set; }

        public int Index { get; set; }

        public bool IsTrade
        {
            get
            {
                // Only the three DimmingTrade types count as trades; the drop rules and
                // GetAllExceptTrades depend on this.
                return MenuItemType == MenuItemTypes.DimmingTradeWithDurationAndState || MenuItemType == MenuItemTypes.DimmingTradeWithDuration || MenuItemType == MenuItemTypes.DimmingTrade;
            }
        }

        public bool IsFolder
        {
            get
            {
                return MenuItemType == MenuItemTypes.Folder;
            }
        }

        public bool IsInsideOfATrade
        {
            get
            {
                // True when any ancestor is a trade; the node itself is not checked.
                return FlattenParents().Any(parent => parent.IsTrade);
            }
        }

        public ObservableCollection<MenuItem> Children
        {
            get
            {
                return children;
            }
        }

        public bool IsChannel
        {
            get
            {
                // Eight types count as channels; trades, the root and any type not listed return
                // false.
                switch (MenuItemType)
                {
                    case MenuItemTypes.DimmingChannel:
                    case MenuItemTypes.SwitchingChannel:
                    case MenuItemTypes.BinaryInput:
                    case MenuItemTypes.DimmingChannelExtended:
                    case MenuItemTypes.SwitchingChannelExtended:
                    case MenuItemTypes.DimmingChannelWithStateRgb:
                    case MenuItemTypes.DimmingChannelWithStateRgbw:
                    case MenuItemTypes.Sound:
                        return true;
                    case MenuItemTypes.DimmingTradeWithDurationAndState:
                    case MenuItemTypes.DimmingTradeWithDuration:
                    case MenuItemTypes.RootMenu:
                    default:
                        return false;
                }
            }
        }

        public bool IsBuildingPartOrRoom
        {
            get
            {
                return MenuItemType == MenuItemTypes.BuildingPart || MenuItemType == MenuItemTypes.Room;
            }
        }

        public bool IsBuildingStructure
        {
            get
            {
                return MenuItemType == MenuItemTypes.BuildingPart || MenuItemType == MenuItemTypes.Room || MenuItemType == MenuItemTypes.Building;
            }
        }

        public MenuItemNotifier Notifier
        {
            set { notifier = value; }
        }

        public bool MustBeAssociated
        {
            // Buildings, building parts, rooms and channels must point at an association target;
            // folders, trades and the root need not.
            get { return MenuItemType == MenuItemTypes.Building || IsBuildingPartOrRoom || IsChannel; }
        }

        public bool HasAssociationBeenDeleted
        {
            // A node that must be associated but has a null AssociationTargetId is what
            // GetAllUnassociatedChildren collects.
            get { return MustBeAssociated && AssociationTargetId == null; }
        }

        public bool IsRoot
        {
            get { return MenuItemType == MenuItemTypes.RootMenu; }
        }

        public MenuItem Root
        {
            // Walks up to the nearest RootMenu node; First throws InvalidOperationException when a
            // non-root node has no RootMenu ancestor, for example a node detached from the tree.
            get { return !IsRoot ? FlattenParents().First(parent => parent.IsRoot) : this; }
        }

        public void AppendChild(MenuItem child)
        {
            // The parent link is set before the duplicate check, so it is set even when the child
            // is not added.
            child.Parent = this;

            // Duplicates are found by Id value; a child without an Id never matches and is
            // therefore always appended.
            var sourceAlreadyExists = this.Children.FirstOrDefault(item => AreSame(child, item));

            if (sourceAlreadyExists != null)
            {
                // A sibling with the same Id already exists: the new instance takes that sibling's
                // Index, but it is not added and no change is raised.
                child.Index = sourceAlreadyExists.Index;
            }
            else
            {
                // Appends at the end: with three children the new one gets Index 3, which matches
                // its list position.
                child.Index = this.Children.Count();

                this.Children.Add(child);
                this.BubbleUpHasChanged();
            }
        }

        /// <summary>
        /// Skips the duplicate check and leaves the child's Index unchanged.
        /// </summary>
        public void RawAddChild(MenuItem child)
        {
            child.Parent = this;

            this.Children.Add(child);
            this.BubbleUpHasChanged();
        }

        public void RemoveChild(MenuItem child)
        {
            // Matches by Id value rather than by reference, so a clone with the same Id removes
            // the stored instance; the argument and every child are expected to have a non-null
            // Id.
            var forRemoval = this.Children.FirstOrDefault(item => item.Id.Id == child.Id.Id);
            if (forRemoval != null)
            {
                this.Children.Remove(forRemoval);
                // Closes the gap: after the child at position 1 of four is removed, the remaining
                // three are renumbered 0, 1, 2.
                ReIndexFromZero(this.Children);
            }

            // HasChanged is raised even when no matching child was found.
            this.BubbleUpHasChanged();
        }

        public IEnumerable<MenuItem> FlattenParents()
        {
            // Yields the nearest parent first and then each further ancestor up to the top; a node
            // without a parent yields nothing.
            var currentParent = this.Parent;

            if (currentParent != null)
            {
                yield return currentParent;
                foreach (var parent in currentParent.FlattenParents())
                {
                    yield return parent;
                }
            }
        }

        public IEnumerable<MenuItem> Flatten(Predicate<MenuItem> ignore = null)
        {
            // With no predicate, nothing is skipped.
            ignore = ignore ?? (menuItem => false);

            foreach (var child in Children)
            {
                // A skipped node hides its whole subtree, because its children are not visited
                // either.
                if (ignore(child))
                {
                    continue;
                }
                // Pre-order: each node comes before its descendants and siblings keep their list
                // order; the node Flatten is called on is not included.
                yield return child;
                foreach (var item in child.Flatten(ignore))
                {
                    yield return item;
                }
            }
        }

        public void SetIndex(int newIndex)
        {
            // The same index means no move and no change notification.
            if (Index == newIndex)
            {
                return;
            }

            var parent = Parent;
            // A node without a parent is left as it is.
            if (parent != null)
            {
                // Only the upper bound is checked: with three siblings the largest allowed index
                // is 2.
                int maxIndex = parent.Children.Count - 1;
                if (newIndex > maxIndex)
                {
                    throw new ArgumentException(string.Format("cannot set index to {0} when there are only {1} children", newIndex, (maxIndex + 1)));
                }

                // Removes the node and inserts it at the new position: siblings A, B, C with C
                // moved to 0 become C, A, B, and are then renumbered 0, 1, 2.
                parent.Children.Remove(this);
                parent.Children.Insert(newIndex, this);

                ReIndexFromZero(parent.Children);

                this.BubbleUpHasChanged();
            }
        }

        public IEnumerable<MenuItem> GetAllUnassociatedChildren()
        {
            // ToList makes the result a snapshot that does not follow later tree edits.
            return Flatten().Where(item => item.HasAssociationBeenDeleted).ToList();
        }

        public IEnumerable<MenuItem> GetAllExceptTrades()
        {
            // Trades are skipped together with everything below them.
            return Flatten(menuItem => menuItem.IsTrade).ToList();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IEnumerable<MenuItem> GetAllBuildings()
        {
            // Trades, folders and their subtrees are skipped; unlike the two methods above, the
            // result is lazy and is evaluated again on each enumeration.
            return Flatten(item => item.IsTrade || item.MenuItemType == MenuItemTypes.Folder);
        }

        private static void ReIndexFromZero(IEnumerable<MenuItem> children)
        {
            var index = 0;
            foreach (var child in children)
            {
                child.Index = index++;
            }
        }

        private static bool AreSame(MenuItem one, MenuItem other)
        {
            // Items without an Id are never treated as the same, even when both lack one.
            if (one.Id == null || other.Id == null)
            {
                return false;
            }

            return one.Id.Id == other.Id.Id;
        }

        private void BubbleUpHasChanged()
        {
            // Raised on this node first and then on each ancestor in turn, up to the node that has
            // no parent.
            OnPropertyChanged(HasChangedPropertyName);

            if (Parent != null)
            {
                Parent.BubbleUpHasChanged();
            }
        }

        private class ViewModelProperties
        {
            public bool IsSelected { get; set; }
        }
    }
}
