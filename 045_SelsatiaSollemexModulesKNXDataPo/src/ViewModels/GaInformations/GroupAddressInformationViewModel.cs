/*
 * Wraps a group address model for display, filtering and drag and drop. The shown value comes from
 * a style observer built in the constructor from a getter, a setter and change notifications over
 * model.Value. A private set-like collection records the data points that use this address. Every
 * change to that collection raises change notifications for both ShowUsedBy and
 * CorrespondingDataPoints. Matches first tries to read the filter as an address through the
 * model's regex, comparing the address parts against the styled display value and any remainder
 * against the entity name. If that finds nothing, it falls back to a case-insensitive search of
 * the whole filter in the name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.AddressInformation;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class GroupAddressInformationViewModel : NotifyBindableBase, IGroupAddressInformationViewModel
    {
        /// <summary>
        /// Callers change it only through CorrespondingDataPoints, and the handler attached in the
        /// constructor keeps ShowUsedBy in step with its contents.
        /// </summary>
        private readonly CorrespondingDataPointCollection<IIdObject> correspondingDataPoints = new CorrespondingDataPointCollection<IIdObject>();
        private readonly IGroupAddressInformationModel model;
        private readonly ISelectionProvider<IGroupAddressInformationViewModel> selectedGroupAddressProvider;

        public GroupAddressInformationViewModel(IGroupAddressInformationModel model,
            ISelectionProvider<IGroupAddressInformationViewModel> selectedGroupAddressProvider,
            Func<Expression<Func<object>>, Action<ushort>, INotifyPropertyChanged, IGroupAddressStyleObserver> createGroupAddressStyleObserver)
        {
            this.model = model;
            this.selectedGroupAddressProvider = selectedGroupAddressProvider;
            // The model is passed as the change source, so the observer can react when model.Value
            // changes elsewhere, and it can write back through the setter delegate.
            DisplayValue = createGroupAddressStyleObserver(() => model.Value, value => model.Value = value, model);

            // Both notifications fire for every action, Reset included, so a binding to ShowUsedBy
            // re-runs Any() after Clear as well as after Add and Remove.
            correspondingDataPoints.CollectionChanged += (_, e) =>
                {
                    RaisePropertyChanged(nameof(ShowUsedBy));
                    RaisePropertyChanged(nameof(CorrespondingDataPoints));
                };
        }

        public ICollection<IIdObject> CorrespondingDataPoints => correspondingDataPoints;

        public IGroupAddressStyleObserver DisplayValue { get; }

        /// <summary>
        /// The selector casts each item the provider hands back and takes its EntityName for the
        /// message.
        /// </summary>
        public string DragDropMessage => selectedGroupAddressProvider.BuildDragDropMessage(this,
            m => ((IGroupAddressInformationViewModel)m).Model.EntityName);

        public IIdObject Id => Model.Id;

        public IGroupAddressInformationModel Model => model;


        public bool ShowUsedBy => CorrespondingDataPoints.Any();

        public ushort Value => this.Model.Value;

        public object Tooltip => null;

        public T GetModel<T>() where T : class => Model as T;

        public ITransferObject CreateTransferObject()
        {
            // GetType().Name is the runtime class name, so a derived view model would send its own
            // type name, not this one.
            return new SerializedServiceObject(Id, GetType().Name);
        }

        public bool Matches(string filterString)
        {
            // A null or empty filter matches every item.
            if (string.IsNullOrEmpty(filterString))
                return true;

            var match = GroupAddressInformationModel.GroupAddressRegex.Match(filterString);
            if (match.Success)
            {
                var first = match.Groups["first"].Value;
                var second = match.Groups["second"].Value;
                var third = match.Groups["third"].Value;
                var rest = match.Groups["rest"].Value;

                // Rebuilds the address from the captured parts, and third is appended only when
                // second exists. For example, captures 1, 2 and 3 give "1/2/3", and captures 1 and
                // 2 give "1/2".
                var adjustedGaString = first;
                if (!string.IsNullOrEmpty(second))
                {
                    adjustedGaString += $"/{second}";
                    if (!string.IsNullOrEmpty(third))
                    {
                        adjustedGaString += $"/{third}";
                    }
                }

                // This is a substring test on the styled text, so a partial address such as "1/2"
                // matches a displayed "1/2/3".
                if (DisplayValue.StyledValue.Contains(adjustedGaString))
                    return true;

                // A non-empty remainder decides the result on its own here. An empty remainder
                // falls through to the whole-filter name search below.
                if (!string.IsNullOrEmpty(rest))
                    return Model.EntityName.IndexOf(rest, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }

            // The whole filter is matched against the name with ordinal ignore-case, unlike the
            // invariant-culture comparison used for the remainder above.
            if (Model.EntityName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Dictionary keyed by the item itself, so membership follows the IIdObject equality.
        /// Enumeration yields the keys.
        /// </summary>
        private sealed class CorrespondingDataPointCollection<T> : INotifyCollectionChanged, ICollection<IIdObject>
        {
            private readonly IDictionary<IIdObject, IIdObject> internalCollection =
                new Dictionary<IIdObject, IIdObject>();

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public int Count => internalCollection.Count;
            public bool IsReadOnly => internalCollection.IsReadOnly;

            public void Add(IIdObject item)
            {
                // A duplicate add returns without raising any event, so listeners see each item
                // only once.
                if (internalCollection.ContainsKey(item))
                    return;

                internalCollection.Add(item, item);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                    new List<IIdObject> { item }));
            }

            public void Clear()
            {
                internalCollection.Clear();
                // Reset is raised even when the set was already empty.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            public bool Contains(IIdObject item)
            {
                return internalCollection.ContainsKey(item);
            }

            public void CopyTo(IIdObject[] array, int arrayIndex)
            {
                internalCollection.Values.CopyTo(array, arrayIndex);
            }

            public IEnumerator<IIdObject> GetEnumerator()
            {
                return internalCollection.Keys.GetEnumerator();
            }

            public bool Remove(IIdObject item)
            {
                // An event is raised only when an entry was actually removed. An absent item
                // returns false with no notification.
                if (internalCollection.Remove(item))
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        new List<IIdObject> { item }));
                    return true;
                }

                return false;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                // No subscribers is fine, because the null-conditional call simply skips the
                // invoke.
                CollectionChanged?.Invoke(this, e);
            }
        }
    }
}
