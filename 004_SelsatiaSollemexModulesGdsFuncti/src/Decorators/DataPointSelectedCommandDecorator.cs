/*
 * Wraps a data point selection command with a capacity limit and duplicate filtering before
 * passing the points on. Execute turns its argument into a list of data point models. If the
 * selection would go over the limit, it rejects the whole selection with a warning. Otherwise it
 * drops points that already exist and warns with the count. It then forwards whatever is left,
 * possibly an empty list, to the wrapped command. Each warning sets ActionMessage before firing
 * Notification, so handlers can read the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Decorators;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Decorators
{
    public class DataPointSelectedCommandDecorator : NotifyBindableBase, IDataPointSelectedCommandDecorator
    {
        private readonly ICommand decoratedCommand;
        private readonly IObservableCollection<IDataPointReferenceWithValue> existingDataPoints;
        /// <summary>
        /// The limit is read through the Lazy value inside Execute, so it is computed on the first
        /// use after construction.
        /// </summary>
        private readonly Lazy<int> allowedDatapoints;


        public DataPointSelectedCommandDecorator(ICommand dataPointSelectedCommand, 
            IObservableCollection<IDataPointReferenceWithValue> existingDataPoints, Lazy<int> allowedDatapoints)
        {
            this.existingDataPoints = existingDataPoints;
            this.allowedDatapoints = allowedDatapoints;
            decoratedCommand = dataPointSelectedCommand;
        }

        public event EventHandler CanExecuteChanged;
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public string ActionMessage 
        { 
            get => Get<string>();
            private set => Set(value);
        }

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? value)
        {
            // A sequence of view models is mapped to their models. Any other argument, including
            // null, becomes null and ends the call without invoking the wrapped command.
            var selectedDataPoints = (value is IEnumerable<IDataPointModel>
                    ? value as IEnumerable<IDataPointModel>
                    : (value as IEnumerable<IDataPointViewModel>)?.Select(v => v.Model))?.ToList();

            if (selectedDataPoints == null)
                return;

            var filteredDataPoints = new List<IDataPointModel>();

            // The sum also counts selected points that would later be skipped as duplicates.
            // Example: limit 8, 5 existing and 4 selected gives 8 < 9, so nothing is added, even
            // if some of the 4 already exist.
            if (allowedDatapoints.Value < existingDataPoints.Count() + selectedDataPoints.Count())
            {
                ActionMessage = Selsatia.Sollemex.Resources.Resources.UnableToAddDataPointHeader;
                OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Warning));
            }
            else
            {
                var datapointsSkipped = 0;

                foreach (var dp in selectedDataPoints)
                {
                    // Points are matched by entity id against existing entries only. Repeats
                    // inside the selection itself are not compared with each other.
                    if (existingDataPoints.Any(sdp => sdp.EntityId.Equals(dp.Id.Id)))
                    {
                        ++datapointsSkipped;
                        continue;
                    }

                    filteredDataPoints.Add(dp);
                }

                if (datapointsSkipped > 0)
                {
                    ActionMessage = string.Format(Properties.Resources.AddDataPointsSkipped, datapointsSkipped);
                    OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Warning));
                }
            }

            // Runs in every branch after the null check. After the limit warning it receives an
            // empty list.
            decoratedCommand.Execute(filteredDataPoints);
        }

        public virtual void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // An InvalidOperationException thrown by a handler is swallowed, so Execute goes on to
            // the wrapped command. Handlers after the one that threw are not called.
            try
            {
                Notification?.Invoke(this, e);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
