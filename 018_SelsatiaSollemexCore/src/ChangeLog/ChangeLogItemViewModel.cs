/*
 * Base view model for one change-log entry: it wraps a required model and a group-header creator,
 * exposes the entry's identity, sort key and group header for a grouped list, and holds a Message
 * that subclasses fill in and that raises PropertyChanged when set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.ChangeLog
{
    public abstract class ChangeLogItemViewModel : IChangeLogItemViewModel
    {
        private readonly IChangeLogItemModel model;
        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;

        protected ChangeLogItemViewModel(IChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
        {
            // Both arguments are required; a null one fails construction before any subclass
            // constructor body runs, so subclasses such as the association view model can read
            // Model safely in their own constructors.
            if (model == null)
            {
                throw new System.ArgumentNullException("model");
            }
            if (groupHeaderCreator == null)
            {
              throw new System.ArgumentNullException("groupHeaderCreator");
            }
            this.model = model;
            this.groupHeaderCreator = groupHeaderCreator;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IIdObject Id => Model.Id;

        public IChangeLogItemModel Model => model;

        public bool Invisible { get; set; }

        private string message = string.Empty;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // There is no equality check: every assignment raises PropertyChanged, even with
                // an unchanged value.
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Computed on every read from the current UTC time and the creation time converted to UTC,
        /// so the result depends on when it is read.
        /// </summary>
        public string ChangeLogTimestamp => groupHeaderCreator.Create(DateTime.UtcNow, model.Created.ToUniversalTime());

        /// <summary>
        /// Uses the raw ticks of Created without UTC conversion; later creation times give larger
        /// values.
        /// </summary>
        public long ChangeLogOrder => model.Created.Ticks;

        /// <summary>
        /// Returns null rather than throwing when the model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class => Model as T;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
