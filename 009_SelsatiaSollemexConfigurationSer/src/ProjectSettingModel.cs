namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Represents a model
    /// </summary>
    /// <seealso cref="EntityModelBase" />
    /// <seealso cref="IApplicationSettingsModel" />
    public class ProjectSettingModel : EntityModelBase, IApplicationSettingsModel, INamedEntity
    {
        #region Public Fields

        /// <summary>
        /// Setting identifiers; LogicEditorSettings lacks the Id suffix but is used the same way.
        /// </summary>
        public const string VisualizationSettingsId = "VisualizationSettings";
        public const string AlarmSystemSettingsId = "AlarmSystemSettings";
        public const string LogicEditorSettings = "LogicEditorSettings";
        public const string TimerSettingsId = "TimerSettings";
        public const string ScenesSettingsId = "ScenesSettings";
        public const string DoorCommunicationSettingsId = "DoorCommunicationSettings";
        public const string SecureDeviceAccessSettingsId = "SecureDeviceAccessSettings";

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// The is active
        /// </summary>
        private bool isActive;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSettingModel" /> class.
        /// </summary>
        /// <param name="idObject">The identifier object.</param>
        public ProjectSettingModel(IIdObject idObject)
            : base(idObject)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            // Raises change notification on every assignment, even when the value is unchanged, so
            // bound views refresh each time.
            set
            {
                this.isActive = value;
                // Expression form names the property from the lambda, so a rename keeps the
                // notification in step.
                this.RaisePropertyChanged(() => this.IsActive);
            }
        }

        #endregion Public Properties
    }
}
