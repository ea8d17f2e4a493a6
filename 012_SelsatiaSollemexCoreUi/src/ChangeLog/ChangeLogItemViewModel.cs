/*
 * Holds the state that every change log item view model shares: the wrapped model, the header
 * creator, and a display message that derived classes fill in from their constructors. Setting
 * Message raises PropertyChanged so that bound views refresh. ChangeLogTimestamp and
 * ChangeLogOrder are read-only values derived from the model's creation time, and
 * ChangeLogViewModel uses them to group and sort the items.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System;
    using System.ComponentModel;

    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    public abstract class ChangeLogItemViewModel : IChangeLogItemViewModel
    {
        private readonly IChangeLogItemModel model;

        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;

        private PropertyChangedEventHandler propertyChanged;

        private string message = string.Empty;

        public ChangeLogItemViewModel(IChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (groupHeaderCreator == null)
            {
                throw new ArgumentNullException("groupHeaderCreator");
            }

            this.model = model;
            this.groupHeaderCreator = groupHeaderCreator;
        }

        /// <summary>
        /// Both accessors use a lock-free retry loop: take the current delegate, build the combined
        /// or reduced one, and swap it in only if the field still holds what was read. If another
        /// thread changed the field in the meantime, CompareExchange returns that newer value and
        /// the loop retries with it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler comparand = propertyChanged;
                do
                {
                    original = comparand;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref propertyChanged, 
                        value2,
                        original);
                }
                while (comparand != original);
            }

            remove
            {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler comparand = propertyChanged;
                do
                {
                    original = comparand;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    comparand = System.Threading.Interlocked.CompareExchange(
                        ref propertyChanged,
                        value2,
                        original);
                }
                while (comparand != original);
            }
        }

        public IIdObject Id => Model.Id;

        public IChangeLogItemModel Model => model;

        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
                // PropertyChanged is raised on every assignment, even when the new value equals
                // the old one.
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Computed again on each read from the current UTC time and the creation time converted to
        /// UTC, so the header text can change as time passes; ChangeLogViewModel groups items by
        /// this value.
        /// </summary>
        public string ChangeLogTimestamp => groupHeaderCreator.Create(DateTime.UtcNow, model.Created.ToUniversalTime());

        /// <summary>
        /// These are the raw ticks of Created, so a later creation time gives a larger number, and
        /// the ascending sort in ChangeLogViewModel shows the oldest item first.
        /// </summary>
        public long ChangeLogOrder => model.Created.Ticks;

        private void OnPropertyChanged(string propertyName)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
