/*
 * Holds the report print options as boolean flags. The ShowPrint flags are plain auto-properties
 * whose setters run no code, so changing them raises no change notification. The EnabledPrint
 * flags keep their values through the Get and Set helpers of NotifyBindableBase instead. The two
 * groups are independent: nothing here ties a ShowPrint flag to the matching EnabledPrint flag.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <inheritdoc cref="IReportSettings" />
    public class ReportSettings : NotifyBindableBase, IReportSettings
    {
        /// <inheritdoc />
        public bool ShowPrintLogic { get; set; }

        /// <inheritdoc />
        public bool ShowPrintTimer { get; set; }

        /// <inheritdoc />
        public bool ShowPrintScenes { get; set; }

        /// <inheritdoc />
        public bool ShowPrintAlarmSystem { get; set; }

        /// <inheritdoc />
        public bool ShowPrintDcs { get; set; }

        /// <inheritdoc />
        public bool ShowPrintUsers { get; set; }

        /// <inheritdoc />
        public bool ShowPrintInternalDatapoints { get; set; }

        /// <inheritdoc />
        public bool ShowPrintKnxDatapoints { get; set; }

        /// <inheritdoc />
        public bool ShowPrintDeviceDatapoints { get; set; }

        /// <inheritdoc />
        public bool ShowPrintRemoteAccess { get; set; }

        /// <inheritdoc />
        public bool ShowPrintUsedDatapoints { get; set; }

        /// <inheritdoc />
        public bool EnabledPrintBuildingsAndDevicesReport
        {
            // Get and Set receive no key argument here, so the base class alone decides which
            // stored value belongs to this property; each accessor pair should stay inside its own
            // property.
            get => this.Get<bool>();
            // Set gets only the new value; any notification to bindings comes from the base class,
            // not from this accessor.
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintLogicDiagramReport
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintUsedDatapoints
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintScenes
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintTimers
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintAlarmSystem
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintDcs
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintUsers
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool EnabledPrintRemoteAccess
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }
    }
}
