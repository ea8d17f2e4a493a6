/*
 * Tracks a configuration run on a discovered device through two datapoints on a stateful device
 * connection: a numeric status and a JSON progress payload. The constructor starts an initial
 * read-and-subscribe pass, registers that pass to run again on changes of the connection's
 * IsReadable, and listens to OnValueChanged for later values. Status text is parsed and checked
 * against ConfigurationRequestState, while progress text updates the percentage and the component
 * counters. Both paths end in UpdateMessage, which derives a localized message from the latest
 * state. Awaiting an instance waits for the initial pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Extensions;
using log4net;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Newtonsoft.Json.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Observer
{
    /// <description>
    /// Reads and observes the configuration state of a KNX/RF configuration.
    /// </description>
    public class ConfigurationDatapointObserver : NotifyBindableBase, IConfigurationDatapointObserver
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationDatapointObserver));

        /// <summary>
        /// These ids are used both to request the datapoints and to route incoming change events.
        /// </summary>
        private const int StatusObjectId = 1015;

        private const int PercentageObjectId = 1016;

        /// <summary>
        /// Holds the numeric values of ConfigurationRequestState so that unknown status numbers can
        /// be rejected before casting.
        /// </summary>
        private static readonly int[] ValidEnumValues = InitializeEnumValues();

        private readonly IStatefulDeviceConnection connection;

        /// <summary>
        /// The task of the first UpdateObserving pass, exposed through GetAwaiter so that callers
        /// can await the observer itself.
        /// </summary>
        private readonly Task initialize;

        /// <summary>
        /// Seconds assumed per remaining component when estimating the end time.
        /// </summary>
        private readonly int averageComponentScanTimeInSeconds = 90;

        /// <summary>
        /// Kept across updates so that a repeated identical payload is not parsed again.
        /// </summary>
        private readonly ConfigurationProgressContent lastDatapointContent = new ConfigurationProgressContent();

        /// <summary>
        /// Zero in either counter means unknown. Terminal states set both counters back to zero.
        /// </summary>
        private int componentCount;

        private int currentComponent;

        public ConfigurationDatapointObserver(IDiscoveredDeviceModel discoveredDeviceModel, IStatefulDeviceConnection connection)
        {
            Device = discoveredDeviceModel;
            this.connection = connection;
            // Registers UpdateObserving on the connection's IsReadable property, so the datapoints
            // are read and observed again through that property observer.
            PropertyObserverFactory
                .CreateStatic(this.connection, () => this.connection.IsReadable, async deviceConnection => await UpdateObserving(deviceConnection))
                .Register(this);
            initialize = UpdateObserving(connection);

            // The handler is attached after the initial pass has started, so events may arrive
            // before that pass finishes.
            this.connection.OnValueChanged += DatapointChanged;
        }

        public IDiscoveredDeviceModel Device { get; }

        public ConfigurationRequestState LatestStatus
        {
            get { return Get<ConfigurationRequestState>(); }
            private set { Set(value); }
        }

        public string Message
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public int LatestPercentage
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Makes the observer awaitable; the await completes when the initial read of both
        /// datapoints has finished.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return initialize.GetAwaiter();
        }

        public override void Dispose()
        {
            base.Dispose();
            connection.OnValueChanged -= DatapointChanged;
            // Task.Dispose throws unless the task has completed, hence the IsCompleted check.
            if (initialize != null && initialize.IsCompleted)
            {
                initialize.Dispose();
            }
        }

        private static int[] InitializeEnumValues()
        {
            // The HashSet drops duplicates when several enum names share one numeric value.
            var result = new HashSet<int>();
            Enum.GetValues(typeof(ConfigurationRequestState))
                .OfType<ConfigurationRequestState>()
                .Select(value => (int)value)
                .ForEach(value => result.Add(value));
            return result.ToArray();
        }

        private async Task UpdateObserving(IStatefulDeviceConnection deviceConnection)
        {
            // An unreadable connection only sets the unknown-status message, and no datapoint is
            // requested.
            if (!deviceConnection.IsReadable)
            {
                Message = Resources.Resources.BusScanMessageUnknownStatus;
                return;
            }

            var statusValue = await GetAndObserveDatapoint(StatusObjectId);
            // A missing response or value is parsed as "0", which then goes through the same
            // validation as any other status.
            UpdateStatus(() => statusValue?.Value ?? 0.ToString());

            var percentageValue = await GetAndObserveDatapoint(PercentageObjectId);
            // The percentage is applied only from an error-free response; otherwise the failure is
            // logged, including when the response is null.
            if (percentageValue != null && !percentageValue.HasError)
            {
                UpdatePercentage(percentageValue.Value);
            }
            else
            {
                Log.Debug($"The request {percentageValue?.Id} from {percentageValue?.Urn} returned an error (code={percentageValue?.Error?.Code}, message={percentageValue?.Error?.Text}, hint={percentageValue?.Error?.Hint}).");
            }
        }

        /// <summary>
        /// Logs a warning on failure but still returns Result, so callers guard against a null
        /// response.
        /// </summary>
        private async Task<IGdsResponseForGetValue> GetAndObserveDatapoint(int datapointId)
        {
            var datapointResult = await connection.GetValueAsEvent($"{datapointId}", GdsApiIdentificationType.Id, true, false);
            if (!datapointResult.Success)
            {
                Log.Warn($"Unable to receive data from {datapointId}@{Device.Uid}.");
            }
            return datapointResult.Result;
        }

        private void DatapointChanged(object sender, IGdsEventForValueChanged args)
        {
            // An event without an error object counts as code 0, meaning no error.
            if ((args.Error?.Code ?? 0) == 0)
            {
                // Events for any other datapoint id are ignored.
                if (args.Id == StatusObjectId)
                {
                    UpdateStatus(() => args.New);
                } else if (args.Id == PercentageObjectId)
                {
                    UpdatePercentage(args.New);
                }
            }
            else
            {
                Log.Debug($"The event {args.Id} from {args.Urn} contains an error (code={args.Error?.Code}, message={args.Error?.Text}, hint={args.Error?.Hint}).");
            }
        }

        /// <summary>
        /// For example, "3" parses to 3 and is accepted only if 3 is a ConfigurationRequestState
        /// value. "abc" or "2.5" fails the parse, is logged, and leaves the previous status and
        /// message unchanged.
        /// </summary>
        private void UpdateStatus(Func<string> eventValue)
        {
            int value;
            if (!int.TryParse(
                    eventValue(),
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out value))
            {
                Log.Warn($"Format of the datapoint {StatusObjectId}@{Device.Uid} content does not match.");
                return;
            }
            if (!ValidEnumValues.Contains(value))
            {
                Log.Warn($"Value of the datapoint {StatusObjectId}@{Device.Uid} content does not match.");
                return;
            }
            LatestStatus = (ConfigurationRequestState)value;
            UpdateMessage();
        }

        private void UpdateMessage()
        {
            // Called after the status changes and after the counters change, so the message always
            // reflects both.
            switch (LatestStatus)
            {
                case ConfigurationRequestState.Idle:
                    Message = string.Empty;
                    break;
                case ConfigurationRequestState.Running:
                    // Without both counters no estimate is possible, so the calculating message is
                    // shown.
                    if (componentCount == 0 || currentComponent == 0)
                    {
                        Message = Resources.Resources.BusScanMessageCalculatingEnd;
                    }
                    else
                    {
                        // With componentCount 5 and currentComponent 2, |5 − 2| = 3 components ×
                        // 90 s = 270 s from now. Math.Abs keeps the span positive if the current
                        // component exceeds the count.
                        var estimatedCompletedTime = DateTime.Now + TimeSpan.FromSeconds(averageComponentScanTimeInSeconds * Math.Abs(componentCount - currentComponent));
                        // Only the clock time is shown, so an estimate past midnight shows the
                        // next day's time without a date.
                        Message = string.Format(Resources.Resources.BusScanMessageEstimatedEnd, estimatedCompletedTime.TimeOfDay.ToString("hh\\:mm\\:ss", CultureInfo.CurrentUICulture), currentComponent, componentCount);
                    }
                    break;
                case ConfigurationRequestState.Success:
                    Message = Resources.Resources.BusScanMessageSuccess;
                    // Terminal states clear the counters so that the next run starts from the
                    // calculating message.
                    componentCount = currentComponent = 0;
                    break;
                case ConfigurationRequestState.Aborted:
                    Message = Resources.Resources.BusScanMessageAborted;
                    componentCount = currentComponent = 0;
                    break;
                case ConfigurationRequestState.NotAvailable:
                    Message = Resources.Resources.BusScanMessageNotAvailable;
                    componentCount = currentComponent = 0;
                    break;
                case ConfigurationRequestState.SabotageProtectionActive:
                    Message = Resources.Resources.BusScanMessageSabotageProtection;
                    componentCount = currentComponent = 0;
                    break;
                case ConfigurationRequestState.CompleteUnknownDevices:
                    Message = Resources.Resources.BusScanMessageCollectingData;
                    // Unlike the other terminal states, this one also resets the percentage to
                    // zero.
                    componentCount = currentComponent = LatestPercentage = 0;
                    break;
                default:
                    Message = string.Empty;
                    break;
            }
        }

        private void UpdatePercentage(string value)
        {
            lastDatapointContent.Update(value);
            var percentage = lastDatapointContent.Progress;
            var newComponentCount = lastDatapointContent.ComponentCount;
            var newCurrentComponent = lastDatapointContent.CurrentComponent;

            // Update keeps the old values for unchanged or unparsable text, so this comparison
            // finds no change and the message is not recomputed.
            if (LatestPercentage != percentage || componentCount != newComponentCount || currentComponent != newCurrentComponent)
            {
                LatestPercentage = lastDatapointContent.Progress;
                componentCount = lastDatapointContent.ComponentCount;
                currentComponent = lastDatapointContent.CurrentComponent;
                UpdateMessage();
            }
        }

        /// <summary>
        /// Class to parse the progress message with following format:
        /// {"progress": 0, "currentComponent": 1, "componentCount": 2}
        /// </summary>
        private class ConfigurationProgressContent
        {
            public int Progress { get; private set; }

            public int CurrentComponent { get; private set; }

            public int ComponentCount { get; private set; }

            private string lastContent = string.Empty;

            public void Update(string content)
            {
                try
                {
                    JToken availableData;
                    // Parsing happens only when the text differs from the last accepted payload
                    // and is valid JSON. Otherwise all three values keep their previous state.
                    if (!lastContent.Equals(content) && content.TryParseJson(out availableData))
                    {
                        lastContent = content;
                        Progress = availableData[ConfigurationProgressNodeName.Progress].Value<int>();
                        CurrentComponent = availableData[ConfigurationProgressNodeName.CurrentComponent].Value<int>();
                        ComponentCount = availableData[ConfigurationProgressNodeName.ComponentCount].Value<int>();
                    }
                }
                catch (Exception exception)
                {
                    // The exception is written to the console and rethrown with its original
                    // stack, reaching the status change handler or UpdateObserving.
                    Console.WriteLine(exception);
                    throw;
                }
            }

            /// <summary>
            /// JSON property names of the progress payload described above.
            /// </summary>
            private struct ConfigurationProgressNodeName
            {
                public const string Progress = "progress";

                public const string CurrentComponent = "currentComponent";

                public const string ComponentCount = "componentCount";
            }
        }
    }
}
