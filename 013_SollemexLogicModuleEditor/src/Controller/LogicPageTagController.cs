/*
 * Keeps a tag cloud, a count of how often each tag appears across a loaded collection of logic
 * pages, and adds or removes tags on chosen pages. LoadTagCloud subscribes to the collection's
 * changes and to the Tags property of each page. Any of these notifications rebuilds the whole
 * cloud. watchedPages records which pages carry a tag handler, so a Reset can detach from pages
 * that are no longer in the collection. UnloadTagCloud drops the subscriptions and clears the
 * cloud, and LoadTagCloud calls it first so that handlers from an earlier collection are removed.
 * Tag edits are staged on a repository and saved with a history key chosen by page and tag counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Controller
{
    using System.Linq.Expressions;

    using Sollemex.LogicModule.Editor.Utility;

    public class LogicPageTagController : NotifyBindableBase, ILogicPageTagController
    {
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The collection currently loaded; while it is null, RefreshTagCloud sets TagCloud to
        /// null.
        /// </summary>
        private IObservableCollection<LogicPageModel> logicPages;

        /// <summary>
        /// Pages that currently have the tag handler attached; this list is kept separately because
        /// after a Reset the collection no longer holds the old pages.
        /// </summary>
        private readonly List<LogicPageModel> watchedPages = new List<LogicPageModel>();

        /// <summary>
        /// Maps each tag to the number of times it occurs across all loaded pages.
        /// </summary>
        private Dictionary<string, int> tagCloud;

        public LogicPageTagController(                                      IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        public Dictionary<string, int> TagCloud
        {
            get
            {
                return this.tagCloud;
            }

            // Dictionary compares by reference, so each rebuilt cloud counts as new and raises a
            // notification even when its contents are equal; only null to null is skipped.
            private set
            {
                if (Equals(value, this.tagCloud))
                {
                    return;
                }

                this.tagCloud = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A null collection still unloads the previous one and leaves TagCloud null.
        /// </summary>
        public void LoadTagCloud(IObservableCollection<LogicPageModel> logicPageModels)
        {
            this.UnloadTagCloud();
            if (logicPageModels != null)
            {
                this.logicPages = logicPageModels;
                this.logicPages.AddCollectionChangeHandler(this.OnLogicPagesChanged);
                foreach (var logicPageModel in logicPageModels)
                {
                    // The handler is tied to the Tags property only, so other property changes on
                    // a page do not rebuild the cloud.
                    logicPageModel.AddPropertyChangeHandler(this.OnLogicPageTagsChanged, () => logicPageModel.Tags);
                    this.watchedPages.Add(logicPageModel);
                }
            }

            this.RefreshTagCloud();
        }

        public void UnloadTagCloud()
        {
            if (this.logicPages == null)
            {
                return;
            }

            // Handlers are removed from the pages now in the collection before the list of watched
            // pages is cleared.
            this.logicPages.RemoveCollectionChangeHandler(this.OnLogicPagesChanged);
            foreach (var logicPageModel in this.logicPages)
            {
                logicPageModel.RemovePropertyChangeHandler(this.OnLogicPageTagsChanged, () => logicPageModel.Tags);
            }

            this.watchedPages.Clear();
            this.logicPages = null;
            this.TagCloud = null;
        }

        public void AddTags(IEnumerable<LogicPageModel> models, IEnumerable<string> tags)
        {
            // Both sequences are materialized because they are enumerated repeatedly below.
            models = models.ToArray();
            tags = tags.ToArray();
            // The method returns early only when both are empty; with just one of them empty, the
            // loops change nothing and the return after them applies.
            if (!models.Any() && !tags.Any())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var changedModels = new List<LogicPageModel>();
                foreach (var model in models)
                {
                    var isChanged = false;
                    foreach (var tag in tags)
                    {
                        // Tags a page already has are skipped, so a page is updated and counted
                        // only if it gains at least one tag.
                        if (!model.Tags.Contains(tag))
                        {
                            model.Tags.Add(tag);
                            isChanged = true;
                        }
                    }

                    if (isChanged)
                    {
                        changedModels.Add(model);
                        repository.Update(model);
                    }
                }

                if (!changedModels.Any())
                {
                    return;
                }

                // A changed page means at least one tag was given, so tags has a first element
                // here; the first changed page and the first tag fill the history text.
                var logicPageName = new LocalizationElement(changedModels.First().Name);
                var tagAddedLogicPageChanged = new LocalizationElement(tags.First());
                // Four history keys cover one or many pages by one or many tags. The tag count
                // includes tags a page already had, so asking for {a, b} on a page holding a still
                // uses TagsAddedToLogicPage.
                if (changedModels.Count == 1)
                {
                    if (tags.Count() == 1)
                    {
                        repository.SaveChanges("TagAddedToLogicPage", tagAddedLogicPageChanged, logicPageName);
                    }
                    else
                    {
                        repository.SaveChanges("TagsAddedToLogicPage", logicPageName);
                    }
                }
                else
                {
                    if (tags.Count() == 1)
                    {
                        repository.SaveChanges("TagAddedToLogicPages", tagAddedLogicPageChanged);
                    }
                    else
                    {
                        repository.SaveChanges("TagsAddedToLogicPages");
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddTags: only pages that hold at least one of the tags are updated, and the same
        /// page and tag counts choose among four history keys.
        /// </summary>
        public void RemoveTags(LogicPageModel[] logicPageModels, string[] tags)
        {
            logicPageModels = logicPageModels.ToArray();
            tags = tags.ToArray();
            if (!logicPageModels.Any() && !tags.Any())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var changedModels = new List<LogicPageModel>();
                foreach (var model in logicPageModels)
                {
                    var isChanged = false;
                    foreach (var tag in tags)
                    {
                        // Only tags present on the page are removed; a page holding none of them
                        // stays unchanged and is not staged.
                        if (model.Tags.Contains(tag))
                        {
                            model.Tags.Remove(tag);
                            isChanged = true;
                        }
                    }

                    if (isChanged)
                    {
                        changedModels.Add(model);
                        repository.Update(model);
                    }
                }

                if (!changedModels.Any())
                {
                    return;
                }

                var logicPageName = new LocalizationElement(changedModels.First().Name);
                // The first requested tag is named, which need not be one that was removed from
                // the first changed page.
                var tagRemovedLogicPageChanged = new LocalizationElement(tags.First());
                if (changedModels.Count == 1)
                {
                    if (tags.Count() == 1)
                    {
                        repository.SaveChanges("TagRemovedFromLogicPage", tagRemovedLogicPageChanged, logicPageName);
                    }
                    else
                    {
                        repository.SaveChanges("TagsRemovedFromLogicPage", logicPageName);
                    }
                }
                else
                {
                    if (tags.Count() == 1)
                    {
                        repository.SaveChanges("TagRemovedFromLogicPages", tagRemovedLogicPageChanged);
                    }
                    else
                    {
                        repository.SaveChanges("TagsRemovedFromLogicPages");
                    }
                }
            }
        }

        private void OnLogicPagesChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Add, Remove and Replace move the tag handlers; Reset moves them from all watched
            // pages to the current ones; Move changes neither handlers nor the cloud.
            if (eventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                this.HandleLogicPagesAdded(eventArgs.NewItems);
            }

            if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                this.HandleLogicPagesRemoved(eventArgs.OldItems);
            }

            if (eventArgs.Action == NotifyCollectionChangedAction.Replace)
            {
                this.HandleLogicPagesRemoved(eventArgs.OldItems);
                this.HandleLogicPagesAdded(eventArgs.NewItems);
            }

            if (eventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                // The watched list is copied because HandleLogicPagesRemoved removes from it while
                // iterating, which a live list would not allow.
                this.HandleLogicPagesRemoved(this.watchedPages.ToList());
                // The collection's current contents get fresh handlers and become the new watched
                // list.
                this.HandleLogicPagesAdded(this.logicPages.ToList());
            }
        }

        private void HandleLogicPagesAdded(System.Collections.IList newItems)
        {
            foreach (var logicPageModel in newItems.OfType<LogicPageModel>())
            {
                logicPageModel.AddPropertyChangeHandler(this.OnLogicPageTagsChanged, () => logicPageModel.Tags);
                this.watchedPages.Add(logicPageModel);
            }

            // Each handler call rebuilds the cloud, so a Replace rebuilds it twice.
            this.RefreshTagCloud();
        }

        private void HandleLogicPagesRemoved(System.Collections.IList oldItems)
        {
            foreach (var logicPageModel in oldItems.OfType<LogicPageModel>())
            {
                logicPageModel.RemovePropertyChangeHandler(this.OnLogicPageTagsChanged, () => logicPageModel.Tags);
                this.watchedPages.Remove(logicPageModel);
            }

            this.RefreshTagCloud();
        }

        private void OnLogicPageTagsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sender and arguments are ignored; any Tags change on any watched page rebuilds the
            // entire cloud.
            this.RefreshTagCloud();
        }

        /// <summary>
        /// Rebuilds the counts from scratch from every loaded page; pages tagged {a, b} and {a}
        /// give a: 2 and b: 1.
        /// </summary>
        private void RefreshTagCloud()
        {
            if (this.logicPages == null)
            {
                this.TagCloud = null;
                return;
            }

            var newTagCloud = new Dictionary<string, int>();
            foreach (var tag in this.logicPages.SelectMany(logicPageModel => logicPageModel.Tags))
            {
                if (!newTagCloud.ContainsKey(tag))
                {
                    newTagCloud[tag] = 1;
                }
                else
                {
                    newTagCloud[tag]++;
                }
            }

            this.TagCloud = newTagCloud;
        }
    }
}
