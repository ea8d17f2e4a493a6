/*
 * Records navigation steps so the shell can move back and forward and show a breadcrumb trail. The
 * current entry sits between two linked lists whose first nodes are the nearest steps, so a move
 * puts the current entry on the front of one list and takes the front of the other. A breadcrumb
 * stack mirrors the path to the current entry, and the observable collection is the part of it on
 * display. Going to an entry already on the stack trims the stack; going to a new entry pushes a
 * crumb. Trimmed crumbs are kept as one combined back step that replays them, and a pre-delete
 * event prunes the crumbs and both lists of entries that refer to the object being deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class NavigationHistory : INavigationHistory
    {
        /// <summary>
        /// Lazy, so the shell service is resolved only when a navigation command's availability is
        /// first queried.
        /// </summary>
        private readonly Lazy<IShellService> shellService;

        /// <summary>
        /// Back steps, nearest first: InternalAdd and each move put the entry being left at the
        /// front, so Last is the oldest step.
        /// </summary>
        private readonly LinkedList<INavigationHistoryEntry> backStepList = new LinkedList<INavigationHistoryEntry>();
        /// <summary>
        /// Forward steps, nearest first. Adding an entry, running a crumb's callback or deleting a
        /// crumbed object clears it, so it holds only steps left behind by going back.
        /// </summary>
        private readonly LinkedList<INavigationHistoryEntry> forwardStepList = new LinkedList<INavigationHistoryEntry>();
        /// <summary>
        /// Full breadcrumb path with the newest crumb on top. It can still hold crumbs from before
        /// the last opened project after GoBack has hidden them from breadcrumbItems.
        /// </summary>
        private readonly Stack<BreadCrumbNavigationHistoryEntry> breadcrumbStack = new Stack<BreadCrumbNavigationHistoryEntry>();
        /// <summary>
        /// Displayed crumbs, oldest first. They normally match the stack in push order, but GoBack
        /// may rebuild them to start at the last opened project, and GoForward may clear them.
        /// </summary>
        private readonly ObservableCollection<IBreadCrumbNavigationHistoryEntry> breadcrumbItems = new ObservableCollection<IBreadCrumbNavigationHistoryEntry>();

        /// <summary>
        /// The entry shown now, held in neither list. It is null until the first Add, and after
        /// ResetHistory when no project is retained.
        /// </summary>
        private INavigationHistoryEntry currentActiveEntry;
        /// <summary>
        /// Old region name recorded by SaveCurrentRegionName and matched by SetNewRegionName; it is
        /// null until the first save.
        /// </summary>
        private string regionNameToBeReplaced;
        
        public NavigationHistory(IEventAggregator eventAggregator, Lazy<IShellService> shellService)
        {
            this.shellService = shellService;
            // Both null-conditional calls let the class be built without an aggregator; deletions
            // then go unobserved.
            eventAggregator?.GetEvent<PreDeleteEntityEvent>()?.Subscribe(this.HandleDeleteEvent);
        }

        public bool CanGoBack
        {
            get
            {
                // Both properties also require the shell's navigation switch, so commands stay
                // disabled while the shell blocks them even when steps exist.
                return this.backStepList.Any() && this.shellService.Value.AreNavigationCommandsEnabled;
            }
        }

        public bool CanGoForward
        {
            get
            {
                return this.forwardStepList.Any() && this.shellService.Value.AreNavigationCommandsEnabled;
            }
        }

        public ObservableCollection<IBreadCrumbNavigationHistoryEntry> BreadcrumbItems
        {
            get { return this.breadcrumbItems; }
        }

        public void Add(INavigationHistoryEntry entry)
        {
            if (entry != null)
            {
                this.InternalAdd(entry);
            }
        }

        /// <summary>
        /// GoBack puts the entry being left onto the forward list, and clearing afterwards discards
        /// it as well, so nothing can be reached forward.
        /// </summary>
        public void GoBackAndClearForwardStepList()
        {
            this.GoBack();
            this.forwardStepList.Clear();
        }

        /// <summary>
        /// level is 1-based: with three crumbs, level 3 invokes index 2 and level 4 returns without
        /// doing anything.
        /// </summary>
        public void GotoStep(int level)
        {
            if (this.BreadcrumbItems.Count < level)
            {
                return;
            }

            this.BreadcrumbItems[level - 1].CallbackAction.Invoke();
        }

        public bool CanGotoStep(int level)
        {
            // Ignores level; only the shell's navigation switch decides.
            return this.shellService.Value.AreNavigationCommandsEnabled;
        }

        public void SaveCurrentRegionName(string regionName)
        {
            this.regionNameToBeReplaced = regionName;
        }

        /// <summary>
        /// Call after SaveCurrentRegionName. Entries whose region equals the saved name are moved
        /// to the new region, both in the displayed crumbs and in the forward list.
        /// </summary>
        public void SetNewRegionName(string regionName)
        {
            this.SetNewRegionNameForBackNavigation(regionName);
            this.SetNewRegionNameForForwardNavigation(regionName);
        }

        /// <summary>
        /// Yields the displayed crumbs' entries in display order, leaving out any crumb that is the
        /// opened project.
        /// </summary>
        public IEnumerable<INavigationHistoryEntry> GetProjectNavigationHistoryEntries()
        {
            return this.BreadcrumbItems
                .Where(NotProject)
                .Select(breadCrumbItem => breadCrumbItem.Entry);
        }

        public void GoBack() 
        {
            // Set when the current entry at the start of any pass is a skip step, including the
            // entry being left. Only then are the crumbs rebuilt.
            bool hasBeenSkipped = false;

            do
            {
                if(this.currentActiveEntry.SkipStep)
                {
                    hasBeenSkipped = true;
                }

                // When the back list runs out, nothing moves and the loop stops on the current
                // entry.
                this.MoveCurrentActiveEntryStep(this.backStepList, this.forwardStepList, "selectedId");
            }
            while (this.currentActiveEntry.SkipStep && this.backStepList.Any());
            
            // With no skip step involved, the crumb updates made by each move stand as they are.
            if (!hasBeenSkipped)
            {
                return;
            }

            var entries = new List<BreadCrumbNavigationHistoryEntry>();
            this.ResetBreadCrumbs();
            // Building a Stack from a Stack's enumeration reverses the order, so copying twice
            // gives the same top as breadcrumbStack and can be popped without touching it.
            var entryStack = new Stack<BreadCrumbNavigationHistoryEntry>(new Stack<BreadCrumbNavigationHistoryEntry>(this.breadcrumbStack));
            // Pops newest first and stops after the nearest OpenedProject crumb, which is kept.
            // Stack P1,A,P2,B collects B,P2, and the reverse below displays P2,B.
            while (entryStack.Any())
            {
                var entry = entryStack.Pop();
                entries.Add(entry);
                if (entry.Is("OpenedProject"))
                {
                    break;
                }
            }

            entries.Reverse();
            foreach (var entry in entries)
            {
                this.breadcrumbItems.Add(entry);
            }
        }

        /// <summary>
        /// Callers should check CanGoForward, since First throws on an empty list. When the next
        /// step's URI starts with OpenedProject, the displayed crumbs are cleared before moving; a
        /// null URI skips this check.
        /// </summary>
        public void GoForward()
        {
            if (this.forwardStepList.First().NavigationUri != null && this.forwardStepList.First().NavigationUri.OriginalString.StartsWith("OpenedProject"))
            {
                this.ResetBreadCrumbs();
            }

            // Unlike GoBack, no query keys are skipped and crumbs are not rebuilt. Skip steps are
            // passed over until a non-skip entry is reached or the list runs out.
            do
            {
                this.MoveCurrentActiveEntryStep(this.forwardStepList, this.backStepList);
            }
            while (this.currentActiveEntry.SkipStep && this.forwardStepList.Any());
        }

        public void ResetHistory(bool retainOpenedProject = false)
        {
            // Taken before the clearing below, which would discard it. Only the first matching
            // crumb is kept.
            IBreadCrumbNavigationHistoryEntry openedProjectBreadCrumb = retainOpenedProject ? this.BreadcrumbItems.FirstOrDefault(item => item.Is("OpenedProject")) : null;

            this.backStepList.Clear();
            this.forwardStepList.Clear();
            this.BreadcrumbItems.Clear();
            this.breadcrumbStack.Clear();
            // Add ignores null, so without a retained project nothing is added. The current entry
            // is then set directly, to null in that case.
            this.Add(openedProjectBreadCrumb?.Entry);
            this.currentActiveEntry = openedProjectBreadCrumb?.Entry;
        }

        /// <summary>
        /// Clears only the display; the stack and both lists stay as they are.
        /// </summary>
        public void ResetBreadCrumbs()
        {
            this.BreadcrumbItems.Clear();
        }

        private static bool NotProject(IBreadCrumbNavigationHistoryEntry entry)
        {
            return !entry.Is("OpenedProject");
        }

        /// <summary>
        /// The crumb is pushed, then the entry being left goes to the front of the back list, then
        /// forward history is dropped because a new step replaces it.
        /// </summary>
        private void InternalAdd(INavigationHistoryEntry newEntry)
        {
            this.AddEntryToBreadCrumb(newEntry);
            if (this.currentActiveEntry != null)
            {
                this.backStepList.AddFirst(this.currentActiveEntry);
            }

            this.forwardStepList.Clear();
            this.currentActiveEntry = newEntry;
        }
        
        private void HandleDeleteEvent(PreDeleteEntityEventArgs args)
        {
            // Only the first displayed crumb whose entry refers to the object is handled; crumbs
            // hidden by GoBack's rebuild are not searched.
            IBreadCrumbNavigationHistoryEntry deleteBreadCrumb = this.BreadcrumbItems.FirstOrDefault(bc => bc.Entry.Is(args.ServiceObject as INotifyPropertyChanged));

            if (deleteBreadCrumb != null)
            {
                // Removes that crumb and every newer one, drops both histories, then navigates to
                // the crumb now on top or, if none remains, resets everything.
                this.RemoveDeletedBreadCrumbs(deleteBreadCrumb);
                this.forwardStepList.Clear();
                this.backStepList.Clear();
                if(this.breadcrumbStack.Any())
                {
                    this.SetCurrentActiveEntryAndNavigate(this.breadcrumbStack.Peek().Entry);
                }
                else
                {
                    this.ResetHistory();
                }
            }
            
            // Runs whether or not a crumb matched. When one did, both lists are already empty
            // here.
            this.RemoveInvalidHistoryEntries(this.backStepList, args.ServiceObject as INotifyPropertyChanged);
            this.RemoveInvalidHistoryEntries(this.forwardStepList, args.ServiceObject as INotifyPropertyChanged);
        }

        /// <summary>
        /// Drops the first matching entry and every entry beyond it toward the far end: back list
        /// A,B,C,D with B matching becomes A.
        /// </summary>
        private void RemoveInvalidHistoryEntries(LinkedList<INavigationHistoryEntry> historyList, INotifyPropertyChanged deletedEntry)
        {
            var deleteEntry = historyList.FirstOrDefault(bc => bc.Is(deletedEntry));

            if (deleteEntry != null)
            {
                while (historyList.Last() != deleteEntry)
                {
                    historyList.RemoveLast();
                }

                historyList.Remove(deleteEntry);
            }
        }

        /// <summary>
        /// An empty from leaves everything unchanged. Otherwise the current entry goes to the front
        /// of to before the front of from is navigated to.
        /// </summary>
        private void MoveCurrentActiveEntryStep(LinkedList<INavigationHistoryEntry> from, LinkedList<INavigationHistoryEntry> to, params string[] skipQueryKeys)
        {
            if (from.Any())
            {
                to.AddFirst(this.currentActiveEntry);
                var nextEntry = from.First();
                from.RemoveFirst();
                
                this.SetCurrentActiveEntryAndNavigate(nextEntry, skipQueryKeys);
            }
        }

        /// <summary>
        /// Navigation runs first, then the crumbs update, then the entry becomes current. A
        /// combined entry is excluded because its replay updates the crumbs for each inner entry.
        /// </summary>
        private void SetCurrentActiveEntryAndNavigate(INavigationHistoryEntry step, params string[] skipQueryParametersOnNavigation)
        {
            step.ExecuteCallback(skipQueryParametersOnNavigation);
            if (!(step is CombinedNavigationHistoryEntry))
            {
                this.AddOrRemoveBreadCrumbEntry(step);
            }

            this.currentActiveEntry = step;
        }

        /// <summary>
        /// A step already on the stack, matched by Id, is a return to an earlier point, so crumbs
        /// above it are popped and it stays on top. Any other step gets a new crumb.
        /// </summary>
        private void AddOrRemoveBreadCrumbEntry(INavigationHistoryEntry step)
        {
            if (this.breadcrumbStack.Any(e => e.Id == step.Id))
            {
                this.RemoveUselessBreadCrumbs(step, false);
                return;
            }

            this.AddEntryToBreadCrumb(step);
        }

        /// <summary>
        /// Pops until the top crumb has the entry's Id; if no crumb has it, the stack empties. With
        /// addRemovedAsBackSteps, trimming P,A,B,C to A collects [C,B] as one back step, and going
        /// back replays B then C, pushing their crumbs again.
        /// </summary>
        private void RemoveUselessBreadCrumbs(INavigationHistoryEntry entry, bool addRemovedAsBackSteps)
        {
            IList<INavigationHistoryEntry> removedEntries = new List<INavigationHistoryEntry>();
            while (this.breadcrumbStack.Any() && (this.breadcrumbStack.Peek().Id != entry.Id))
            {
                var breadCrumbNavigationHistoryEntry = this.breadcrumbStack.Pop();
                this.breadcrumbItems.Remove(breadCrumbNavigationHistoryEntry);
                removedEntries.Add(breadCrumbNavigationHistoryEntry.Entry);
            }

            if (addRemovedAsBackSteps && removedEntries.Any())
            {
                this.backStepList.AddFirst(new CombinedNavigationHistoryEntry(removedEntries, this.AddOrRemoveBreadCrumbEntry));
            }
        }

        private void AddEntryToBreadCrumb(INavigationHistoryEntry newEntry)
        {
            // The crumb's callback clears forward history, trims the crumbs above the entry it
            // receives into a combined back step, and makes that entry current. It does not push
            // the entry being left; the combined step covers the trimmed path.
            var newBreadCrumb = new BreadCrumbNavigationHistoryEntry(newEntry, entry =>
            {
                this.forwardStepList.Clear();
                this.RemoveUselessBreadCrumbs(entry, true);

                this.currentActiveEntry = entry;
            });

            this.breadcrumbStack.Push(newBreadCrumb);
            this.breadcrumbItems.Add(newBreadCrumb);
        }

        /// <summary>
        /// Trims down to the crumb, then pops that crumb too, so it and every newer crumb leave
        /// both the stack and the display.
        /// </summary>
        private void RemoveDeletedBreadCrumbs(IBreadCrumbNavigationHistoryEntry breadCrumb)
        {
             this.RemoveUselessBreadCrumbs(breadCrumb.Entry, false);
             var removedEntry = this.breadcrumbStack.Pop();
             this.breadcrumbItems.Remove(removedEntry);
        }
        
        private void SetNewRegionNameForForwardNavigation(string regionName)
        {
            this.forwardStepList.Where(breadcrumbItem => breadcrumbItem.RegionName == this.regionNameToBeReplaced)
                .ForEach(outdatedBreadCrumbItem => outdatedBreadCrumbItem.SetRegionName(regionName));
        }

        private void SetNewRegionNameForBackNavigation(string regionName)
        {
            this.BreadcrumbItems.Where(breadcrumbItem => breadcrumbItem.Entry.RegionName == this.regionNameToBeReplaced)
                .ForEach(outdatedBreadCrumbItem => outdatedBreadCrumbItem.Entry.SetRegionName(regionName));
        }

        /// <summary>
        /// Stands for several crumbs trimmed in one step. Its identity properties come from the
        /// first entry, which is the newest crumb trimmed; an empty list gives Guid.Empty and
        /// nulls.
        /// </summary>
        private class CombinedNavigationHistoryEntry : INavigationHistoryEntry
        {
            private readonly IList<INavigationHistoryEntry> entries;
            private readonly Action<INavigationHistoryEntry> additionalAction;

            public CombinedNavigationHistoryEntry(IList<INavigationHistoryEntry> entries, Action<INavigationHistoryEntry> additionalAction)
            {
                this.entries = entries;
                this.additionalAction = additionalAction;
            }

            public Guid Id
            {
                get
                {
                    var first = this.entries.FirstOrDefault();
                    if (first != null)
                    {
                        return first.Id;
                    }

                    return Guid.Empty;
                }
            }

            public string Name
            {
                get
                {
                    var first = this.entries.FirstOrDefault();
                    if (first != null)
                    {
                        return first.Name;
                    }

                    return null;
                }
            }

            public string RegionName
            {
                get
                {
                    var first = this.entries.FirstOrDefault();
                    if (first != null)
                    {
                        return first.RegionName;
                    }

                    return null;
                }
            }

            public Uri NavigationUri
            {
                get
                {
                    var first = this.entries.FirstOrDefault();
                    if (first != null)
                    {
                        return first.NavigationUri;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Its own flag, false unless set, and not derived from the inner entries.
            /// </summary>
            public bool SkipStep { get; set; }

            /// <summary>
            /// Matches when any inner entry refers to the object, so a deletion prunes the whole
            /// combined step.
            /// </summary>
            public bool Is(System.ComponentModel.INotifyPropertyChanged serviceObject)
            {
                return this.entries.Any(n => n.Is(serviceObject));
            }

            public void SetRegionName(string regionName)
            {
                this.entries.ForEach(entry => entry.SetRegionName(regionName));
            }

            /// <summary>
            /// Replays oldest first, the reverse of trimming order; LINQ Reverse leaves the list
            /// unchanged. After each navigation the entry goes to additionalAction, which here
            /// restores its crumb.
            /// </summary>
            public void ExecuteCallback(params string[] skipQueryStrings)
            {
                foreach (var entry in this.entries.Reverse())
                {
                    entry.ExecuteCallback(skipQueryStrings);
                    this.additionalAction?.Invoke(entry);
                }
            }
        }
    }
}
