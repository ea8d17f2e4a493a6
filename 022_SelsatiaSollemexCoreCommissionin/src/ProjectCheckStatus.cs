/*
 * Tracks the outcome of project validation as a set of messages plus two flags saying whether any
 * message is an error or a warning. SetMessages replaces the whole set and recomputes both flags
 * from false. AddMessage and SetErrorsAndWarnings can only raise the flags, never lower them. When
 * ClosedProjectEvent is published, SetMessages runs with no arguments, which empties the set and
 * resets both flags. The nested collection keeps the messages in a HashSet and raises collection
 * and Count change events for anything bound to Messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using JetBrains.Annotations;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning;

[UsedImplicitly]
internal class ProjectCheckStatus : NotifyBindableBase, IProjectCheckStatus
{
    /// <summary>
    /// One instance for the object's lifetime, exposed through Messages, so bindings keep the same
    /// reference while Clear, AddRange and Add change its contents.
    /// </summary>
    private readonly ValidationMessages messages = new();

    public ProjectCheckStatus(IEventAggregator eventAggregator)
    {
        var closedProjectEvent = eventAggregator.GetEvent<ClosedProjectEvent>();
        // With the null-conditional, nothing is subscribed if GetEvent returns null. The handler
        // passes an empty array, so both flags end false and the set ends empty.
        closedProjectEvent?.Subscribe(_ => SetMessages());
    }

    public bool HasErrors
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasWarnings
    {
        get => Get<bool>();
        set => Set(value);
    }

    public IObservableCollection<ValidationMessage> Messages => messages;

    /// <summary>
    /// The update methods OR into the current flags. Called on its own, this can set a flag but
    /// never clear it, and it leaves Messages untouched.
    /// </summary>
    public void SetErrorsAndWarnings(params ValidationMessage[] validatorMessages)
    {
        UpdateWarningProperty(validatorMessages);
        UpdateErrorProperty(validatorMessages);
    }

    public void SetMessages(params ValidationMessage[] validatorMessages)
    {
        // Both flags are reset first because the updates OR into them. Without the reset, an
        // earlier error would stay flagged after SetMessages(warningOnly), giving HasErrors true
        // with no error in the list.
        HasWarnings = false;
        HasErrors   = false;
        SetErrorsAndWarnings(validatorMessages);
        // Clear raises a Reset event, then AddRange raises one Add event for the new batch.
        messages.Clear();
        messages.AddRange(validatorMessages);
    }

    public void AddMessage(ValidationMessage message)
    {
        messages.Add(message);
        UpdateErrorProperty(message);
        UpdateWarningProperty(message);
    }

    public override string ToString()
    {
        // The flag is negated, so the text reads True when there are no errors.
        return $"ProjectCheckStatus: {!HasErrors}";
    }

    private void UpdateErrorProperty(params ValidationMessage[] validationMessages)
    {
        // The non-short-circuit | still evaluates Any, but once HasErrors is true it stays true. A
        // null message compares unequal to Error and is ignored here.
        HasErrors = HasErrors |
            validationMessages.Any(validationMessage =>
                {
                    return ErrorLevel.Error.Equals(validationMessage?.Level);
                });
    }

    private void UpdateWarningProperty(params ValidationMessage[] validationMessages)
    {
        HasWarnings = HasWarnings |
            validationMessages.Any(message =>
                {
                    return ErrorLevel.Warning.Equals(message.Level);
                });
    }

    /// <summary>
    /// Backed by a HashSet, so a message equal to one already stored is kept once. Enumeration
    /// order is the set's order, not insertion order.
    /// </summary>
    internal class ValidationMessages : IObservableCollection<ValidationMessage>
    {
        private readonly HashSet<ValidationMessage> internalList = new();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler         PropertyChanged;

        public int Count => internalList.Count;

        public bool IsReadOnly => false;

        public IEnumerator<ValidationMessage> GetEnumerator()
        {
            return internalList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(ValidationMessage item)
        {
            internalList.Add(item);
            // The Add event and the Count notification are raised even when HashSet.Add stored
            // nothing because the item was already present.
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,
                    new List<ValidationMessage>
                    {
                        item
                    }));
            OnPropertyChanged(nameof(Count));
        }

        public void AddRange(ValidationMessage[] validatorMessages)
        {
            validatorMessages.ForEach(message => internalList.Add(message));
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, validatorMessages.ToList()));
            OnPropertyChanged(nameof(Count));
        }

        public void Clear()
        {
            internalList.Clear();
            // A Reset event carries no items, so listeners must re-read the whole collection.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(nameof(Count));
        }

        public bool Contains(ValidationMessage item)
        {
            return internalList.Contains(item);
        }

        public void CopyTo(ValidationMessage[] array, int arrayIndex)
        {
            internalList.CopyTo(array, arrayIndex);
        }

        public bool Remove(ValidationMessage item)
        {
            var success = internalList.Remove(item);
            // Events fire only when an item was actually removed. Removing a message that is not
            // stored returns false silently.
            if (success)
            {
                OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove,
                        new List<ValidationMessage>
                        {
                            item
                        }));
                OnPropertyChanged(nameof(Count));
            }

            return success;
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
