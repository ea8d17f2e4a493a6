using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Xunit;

namespace Selsatia.Sollemex.Universal.Tests
{
    // Collections, their observers and the weak listeners. Mono's WindowsBase does not implement
    // CollectionChangedEventManager, and the WPF collections and dispatcher need
    // PresentationFramework, so the observers are handed a direct event manager here.
    public class CollectionTests
    {
        [Fact]
        public void ConcurrentCollectionRaisesOneNoticePerBatchAndKeepsFirstValuePerKey()
        {
            var collection = new ConcurrentSelsatiaObservableCollection<int, string>(s => s.Length);
            var notices = new List<NotifyCollectionChangedEventArgs>();
            collection.CollectionChanged += (s, e) => notices.Add(e);

            collection.AddRange(new[] { "a", "bb", "c" });
            // Removal goes by key (here the length): "xx" removes "bb", "zzz" matches nothing.
            collection.Remove("zzz", "xx");

            Assert.Equal(new[] { "a" }, collection);
            Assert.Equal(new[] { "a", "bb" }, notices[0].NewItems.Cast<string>());
            Assert.Equal(new[] { "bb" }, notices[1].OldItems.Cast<string>());
            Assert.Equal(2, notices.Count);
        }

        [Fact]
        public void FilteredCollectionKeepsOnlyItemsThatPass()
        {
            var source = new List<string> { "a1", "b1", "a2" };
            var filtered = new FilteredCollection<string>(source, item => item.StartsWith("a"));

            filtered.Initialize();
            filtered.Add("b2");
            source.Add("a3");
            filtered.Refresh();

            Assert.Equal(new[] { "a1", "a2", "a3" }, filtered);
        }

        [Fact]
        public void ObserverMirrorsAddsAndRemovesUntilUnregistered()
        {
            var models = new ObservableCollection<string>();
            var viewModels = new List<string>();
            var observer = new MapByReferenceCollectionObserver<string, string>(models, viewModels, new UpperCaseCreator(), new DirectManager());

            models.Add("a");
            models.Add("b");
            models.Remove("a");
            observer.Unregister();
            models.Add("c");

            Assert.Equal(new[] { "B" }, viewModels);
        }

        [Fact]
        public void ListenerRunsUntilItsHostDisposesIt()
        {
            var source = new ObservableCollection<int>();
            var host = new WeakEventListenerHost();
            var changes = 0;
            host.WeakEventListenerCollection.Add(new WeakCollectionChangeHandler(source, _ => changes++, new DirectManager()));

            source.Add(1);
            host.WeakEventListenerCollection.DisposeItemsAndClear();
            source.Add(2);

            Assert.Equal(1, changes);
            Assert.Empty(host.WeakEventListenerCollection);
        }

        [Fact]
        public void RemovePublisherDropsOnlyThatPublishersListeners()
        {
            var first = new ObservableCollection<int>();
            var second = new ObservableCollection<int>();
            var host = new WeakEventListenerHost();
            var changes = new List<string>();
            host.WeakEventListenerCollection.Add(new WeakCollectionChangeHandler(first, _ => changes.Add("first"), new DirectManager()));
            host.WeakEventListenerCollection.Add(new WeakCollectionChangeHandler(second, _ => changes.Add("second"), new DirectManager()));

            host.WeakEventListenerCollection.RemovePublisher(first);
            first.Add(1);
            second.Add(1);

            Assert.Equal(new[] { "second" }, changes);
            Assert.Single(host.WeakEventListenerCollection);
        }

        [Fact]
        public void SmartIndexPlacesNewIndexBetweenNeighbours()
        {
            Assert.Equal("05", SmartIndex.CreateNewIndex(null, "1"));
            var between = SmartIndex.CreateNewIndex("12", "13");
            Assert.True(string.CompareOrdinal("12", between) < 0 && string.CompareOrdinal(between, "13") < 0);
            Assert.True(string.CompareOrdinal("9", SmartIndex.CreateNewIndex("9")) < 0);
            Assert.Equal("9", SmartIndex.CalculateHighestSmartIndex("10", "9", null));
        }

        private class UpperCaseCreator : IViewModelCreator<string, string>
        {
            public string Create(string model) => model.ToUpperInvariant();
        }

        // Subscribes directly, standing in for WPF's CollectionChangedEventManager.
        private class DirectManager : IWeakCollectionChangeEventManagerProvider
        {
            private readonly Dictionary<IWeakEventListener, NotifyCollectionChangedEventHandler> handlers = new Dictionary<IWeakEventListener, NotifyCollectionChangedEventHandler>();

            public void AddListener(INotifyCollectionChanged collection, IWeakEventListener listener)
            {
                handlers[listener] = (s, e) => listener.ReceiveWeakEvent(typeof(CollectionChangedEventManager), s, e);
                collection.CollectionChanged += handlers[listener];
            }

            public void RemoveListener(INotifyCollectionChanged collection, IWeakEventListener listener)
            {
                collection.CollectionChanged -= handlers[listener];
            }
        }
    }
}
