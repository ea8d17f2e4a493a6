namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// The operation types.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// None is listed first, so it takes the underlying value 0 and is what an uninitialized
        /// OperationType holds. The members take the values 0 to 7 in declaration order, so
        /// inserting or reordering members changes the number of every member after the change.
        /// </summary>
        None, 
        /// <summary>
        /// Removes a link between entities rather than an entity, and is kept apart from
        /// DeleteEntity.
        /// </summary>
        DeleteAssociation, 
        DeleteEntity, 
        /// <summary>
        /// Entity creation is a separate kind from association creation, so callers can tell
        /// whether an entity or a link between entities is being added.
        /// </summary>
        CreateEntity, 
        CreateAssociation, 
        /// <summary>
        /// A third creation kind next to CreateAssociation; the two must stay distinct members
        /// because each has its own underlying value.
        /// </summary>
        CreateFixedAssociation, 
        UpdateEntity, 
        /// <summary>
        /// Last member, value 7; new members appended after it leave all existing values unchanged.
        /// </summary>
        UpdateAssociationLink
    }

    /// <summary>
    /// Static string constants that represent xml data (mainly tags).
    /// </summary>
    public static class XmlConstants
    {
        #region Definition of Constant variables

        /// <summary>Noun: Time at which a channel may be accessed within a time span.</summary>
        public const string AccessTimeFrom = "AccessTimeFrom";

        /// <summary>Noun: Time at which a channel may be accessed within a second time span.</summary>
        public const string AccessTimeFrom2 = "AccessTimeFrom2";

        /// <summary>Noun: Time until a channel may be accessed within a time span.</summary>
        public const string AccessTimeTo = "AccessTimeTo";

        /// <summary>Noun: Time until a channel may be accessed within a second time span.</summary>
        public const string AccessTimeTo2 = "AccessTimeTo2";

        /// <summary>Noun: Constraints on the alarming functionality</summary>
        public const string AlarmConstraints = "AlarmConstraints";

        /// <summary>Plural: Applications in a project.</summary>
        public const string Applications = "Applications";

        /// <summary>Plural: Application types.</summary>
        public const string ApplicationTypes = "ApplicationTypes";

        /// <summary>Noun: An application type.</summary>
        public const string ApplicationType = "ApplicationType";

        /// <summary>Association tag.</summary>
        public const string Association = "Association";

        /// <summary>Association End</summary>
        public const string AssociationEnd = "End";

        /// <summary>Plural: Associations in a project.</summary>
        public const string Associations = "Associations";

        /// <summary>Author of a project version.</summary>
        public const string Author = "Author";

        /// <summary>Noun: Begin date</summary>
        public const string BeginDate = "BeginDate";

        /// <summary>Noun: Built-in type</summary>
        public const string BuiltInType = "BuiltInType";

        /// <summary>Noun: The timeout (TTL) of a status 'state' signal from a device.</summary>
        public const string CacheTimeout = "CacheTimeout";

        /// <summary>Noun: Capability (of channel type)</summary>
        public const string Capability = "Capability";

        /// <summary>Noun: Category</summary>
        public const string Category = "cat";

        /// <summary>Noun: Modification date.</summary>
        public const string Changed = "Changed";

        /// <summary>Noun: Type URN of a channel.</summary>
        public const string ChannelTypeUrn = "ChannelTypeUrn";

        /// <summary>Noun: URN of a channel.</summary>
        public const string ChannelUrn = "ChannelUrn";

        /// <summary>Noun: Type URN of a channel.</summary>
        public const string ChannelviewTypeUrn = "ChannelTypeUrn";

        /// <summary>Noun: Type id of a channel.</summary>
        public const string ChannelTypeId = "ChannelTypeId";

        /// <summary> Noun: Name of the "read" method that can access a channel.</summary>
        public const string Read = "Read";

        /// <summary>Noun: Name of the "write" method that can access a channel.</summary>
        public const string Write = "Write";

        /// <summary>Noun: Name of the "configure" method that can access a channel.</summary>
        public const string Configure = "Configure";

        /// <summary> Noun: Type URN of a component/device.</summary>
        public const string ComponentTypeUrn = "TypeUrn";

        /// <summary>Noun: Reference URN of a component.</summary>
        public const string ReferenceUrn = "ReferenceUrn";

        /// <summary>Noun: Configuration</summary>
        public const string Configuration = "Configuration";

        /// <summary>Noun: Constraints or limitations.</summary>
        public const string Constraints = "Constraints";

        /// <summary>Noun: Content</summary>
        public const string Content = "content";

        /// <summary>Noun: Creation date.</summary>
        public const string Created = "Created";

        /// <summary>Noun: DataModelVersion tag.</summary>
        public const string DataModelVersion = "DataModelVersion";

        /// <summary>Noun: A datapoint.</summary>
        public const string DataPoint = "DataPoint";

        /// <summary>Noun: Maximum number of data points per device, page or function block instance.</summary>
        public const string DataPointsPerDevice = "DataPointsPerDevice";

        /// <summary>Noun: URN of a datapoint type.</summary>
        public const string DataPointTypeUrn = "DataPointTypeUrn";

        /// <summary>Noun: URN of a datapoint.</summary>
        public const string DatapointUrn = "DataPointUrn";

        /// <summary>Noun: Type URN of a data point.</summary>
        public const string DatapointviewTypeUrn = "DataPointTypeUrn";

        /// <summary>Noun: Date</summary>
        public const string Date = "Date";

        /// <summary>Noun: Day</summary>
        public const string Day = "Day";

        /// <summary>Noun: Days of the month in which the timer runs.</summary>
        public const string DayPeriodic = "DayPeriodic";

        /// <summary>Noun: Default gateway.</summary>
        public const string DefaultGateway = "DefaultGateway";

        /// <summary>Noun: Default value.</summary>
        public const string DefaultValue = "DefaultValue";

        /// <summary>Noun: Default value of a variable when a timer is initialized.</summary>
        public const string DefaultValueInit = "DefaultValueInit";

        /// <summary>Noun: Defines whether or not delay constraints are applied on a device.</summary>
        public const string Delay = "Delay";

        /// <summary>Noun: Defines whether/how deletable a timer, scene set or variable is.</summary>
        public const string Deletable = "removable";

        /// <summary>Noun: Description.</summary>
        public const string Description = "Description";

        /// <summary>Noun: A physical device.</summary>
        public const string Device = "Device";

        /// <summary>Noun: Device id.</summary>
        public const string DeviceId = "DeviceId";

        /// <summary>Noun: Unsuported Usage since 2014-07-18 (Was used in Portal4project)</summary>
        public const string DeviceStackConstraints = "DeviceStackConstraints";

        /// <summary>Noun: Device type.</summary>
        public const string DeviceType = "DeviceType";

        /// <summary>Noun: A device tile.</summary>
        public const string DeviceTile = "DeviceTile";

        /// <summary>Noun: Data about the DHCP server in the network.</summary>
        public const string Dhcp = "DHCP";

        /// <summary>Noun: Direction</summary>
        public const string Direction = "Direction";

        /// <summary>Noun: Enabled state.</summary>
        public const string Enabled = "Enabled";

        /// <summary>Noun: End date</summary>
        public const string EndDate = "EndDate";

        /// <summary>Noun: Transaction direction of an association end.</summary>
        public const string EndDirection = "EndDirection";

        /// <summary>Noun: Offset of the end of a time span from the base time</summary>
        public const string EndOffset = "EndOffset";

        /// <summary>Noun: Earliest time at which a value is to be sent, used together with random time functions.</summary>
        public const string AtEarliest = "AtEarliest";

        /// <summary>Noun: Latest time at which a value is to be sent, used together with random time functions.</summary>
        public const string AtLatest = "AtLatest";

        /// <summary>Noun: Selection of a random time function.</summary>
        public const string RandomTimeFunction = "RandomTimeFunction";

        /// <summary>Noun: 32-bit XML identifier of an entity.</summary>
        public const string EntityId = "EntityId";

        /// <summary>Noun: A custom entity name.</summary>
        public const string EntityName = "EntityName";

        /// <summary>EntityInfo tag.</summary>
        public const string Entry = "entry";

        /// <summary>Noun: A proprietary http etag tag.</summary>
        public const string Etag = "etag";

        /// <summary>Noun: Defines if an event is always raised, independent of its logic result</summary>
        public const string EventAlways = "EventAlways";

        /// <summary>Noun: Event codes used for function types.</summary>
        public const string EventOperation = "EventOperation";

        /// <summary>Delay used after device exit is triggered</summary>
        public const string ExitDelay = "ExitDelay";

        /// <summary>Value used after device exit is triggered</summary>
        public const string ExitValue = "ExitValue";

        /// <summary>Noun: Type urn of a function.</summary>
        public const string FeatureTypeUrn = "FeatureTypeUrn";

        /// <summary> Noun: Name of a service type to use for creating handlers for file parsing.</summary>
        public const string FieldHandlerName = "FieldHandlerName";

        /// <summary>Noun: Defines the type of a field to read.</summary>
        public const string FieldType = "FieldType";

        /// <summary> Noun: Firmware version string as returned by the device itself.</summary>
        public const string FirmwareVersion = "FirmwareVersion";

        /// <summary>Noun: Defines a time of day.</summary>
        public const string Format = "Format";

        /// <summary>Noun: Defines a function parameter set.</summary>
        public const string FunctionParameterSet = "FunctionParameters";

        /// <summary>Noun: Maximum number of functions per project</summary>
        public const string FunctionsPerProject = "FunctionsPerProject";

        /// <summary>Noun: Defines a value as the full name of a function</summary>
        public const string FunctionFullName = "FullName";

        /// <summary>Noun: Selsatia Portal profile version.</summary>
        public const string ObvobexVersion = "Version";

        /// <summary>Noun: A hardware ID used for information connection functions.</summary>
        public const string HardwareId = "HardwareId";

        /// <summary>Noun: Href</summary>
        public const string Href = "href";

        /// <summary>Noun: Icon ID</summary>
        public const string IconId = "IconId";

        /// <summary>Noun: An icon provider rule.</summary>
        public const string IconProviderRule = "IconProviderRule";

        /// <summary>Noun: Id</summary>
        public const string Id = "Id";

        /// <summary>Noun: Index</summary>
        public const string Index = "Index";

        /// <summary>Noun: An indexed switch trigger value.</summary>
        public const string TriggerValue = "TriggerValue";

        /// <summary>Noun: Data points bound to inbound channels of a function</summary>
        public const string InputDataPoints = "InputDataPoints";

        /// <summary>Noun: IP address</summary>
        public const string IpAddress = "IpAddress";

        /// <summary>Noun: Change date for the ip configuration</summary>
        public const string IpConfigurationLastChanged = "IpConfigLastChanged";

        /// <summary>Noun: Defines if the factory service was used to set the ip configuration</summary>
        public const string IpConfigWasSet = "IpConfigWasSet";

        /// <summary>Noun: An XML attribute that tells if a channel may be edited on a device.</summary>
        public const string IsEditable = "IsEditable";

        /// <summary>Noun: Identification key (for internal assigning).</summary>
        public const string Key = "Key";

        /// <summary>Noun: Latitude</summary>
        public const string Latitude = "Latitude";

        /// <summary>Noun: Longitude</summary>
        public const string Longitude = "Longitude";

        /// <summary>Noun: Modification date.</summary>
        public const string LastChanged = "LastChanged";

        /// <summary>Noun: Date of the last finished project download</summary>
        public const string LastDownload = "LastDownload";

        /// <summary>Noun: Date of the last finished data synchronization</summary>
        public const string LastDataSync = "LastDataSync";

        /// <summary>Noun: Edit date.</summary>
        public const string LastModified = "LastModified";

        /// <summary>Noun: The last known value of a channel, saved by the provider.</summary>
        public const string LastValue = "LastValue";

        /// <summary>Noun: Logical name</summary>
        public const string LogicalName = "LogicalName";

        /// <summary>Noun: Unsuported Usage since 2014-07-18 (Was used in Portal4project)</summary>
        public const string LogicConstraints = "LogicConstraints";

        /// <summary>Noun: Amount of flash memory available for logic development.</summary>
        public const string LogicFlash = "Flash";

        /// <summary>Noun: Amount of RAM memory available for logic development.</summary>
        public const string LogicRam = "Ram";

        /// <summary>Noun: MAC address</summary>
        public const string MacAddress = "MacAddress";

        /// <summary>Noun: The maximum value for a channel value.</summary>
        public const string Max = "Max";

        /// <summary>Noun: Max length of strings.</summary>
        public const string MaxLen = "MaxLen";

        /// <summary>Noun: Mapping type urn.</summary>
        public const string MappingTypeUrn = "Urn";

        /// <summary>Noun: Minimum value.</summary>
        public const string Min = "Min";

        /// <summary>Noun: Month.</summary>
        public const string Month = "Month";

        /// <summary>Noun: Months of the year in which the timer runs.</summary>
        public const string MonthPeriodic = "MonthPeriodic";

        /// <summary> Noun: Name of a physical entity .</summary>
        public const string Name = "Name";

        /// <summary>Noun: A room or location naming rule definition.</summary>
        public const string NamingRule = "NamingRule";

        /// <summary>Noun: Base 10 number representation.</summary>
        public const string Number = "Number";

        /// <summary>Noun: 64-bit XML assignment ID.</summary>
        public const string ObjectId = "ObjectId";

        /// <summary>Noun: Occurrence of a function (DEPRECRATED).</summary>
        public const string Occurrence = "Occurrence";

        /// <summary>Noun: Offset</summary>
        public const string Offset = "Offset";

        /// <summary>Noun: Collection of provider output relevant datapoints.</summary>
        public const string OutputDataPoints = "OutputDataPoints";

        /// <summary>Noun: Maximum number of DataPoints output relevant per timer.</summary>
        public const string OutputDataPointsPerTimer = "OutputDataPointsPerTimer";

        /// <summary>Noun: Slots definitions composite.</summary>
        public const string SlotsDefinitionsComposite = "SlotsDefinitionsComposite";

        /// <summary>Noun: Slot select values</summary>
        public const string SlotId = "SlotId";

        /// <summary>Noun: Parameter sets collection in the function type.</summary>
        public const string ParameterSets = "ParameterSets";

        /// <summary>Noun: parameter set in the function type.</summary>
        public const string ParameterSet = "ParameterSet";

        /// <summary>Noun: parameter set key in the function gra.</summary>
        public const string ParameterSetKey = "Set";

        /// <summary>Noun: A parameter for one instance of a function type.</summary>
        public const string Parameter = "Parameter";

        /// <summary>Noun: Value used in a fixed dropdown trigger value configuration</summary>
        public const string ParameterUnused = "Unused";

        /// <summary>Noun: Generic parameter collection tag, used in gaps and vers files.</summary>
        public const string Parameters = "Parameters";

        /// <summary>Noun: A project or page password.</summary>
        public const string Password = "Password";

        /// <summary>Noun: An commissioning PIN code, must have six digits.</summary>
        public const string PinCode = "PinCode";

        /// <summary>Noun: A generic version history.</summary>
        public const string ProjectVersionHistory = "ProjectVersionHistory";

        // <summary>Noun: The pin code used for alarm authentication.</summary>
        public const string ResetPinCode = "ResetPinCode";

        // <summary>Noun: Alarm pin code.</summary>
        public const string AlarmPinCode = "AlarmPinCode";

        /// <summary>Noun: Poll interval.</summary>
        public const string PollingInterval = "PollingInterval";

        /// <summary>Noun: Qualified name (used for parameters in functions)</summary>
        public const string QualifiedName = "qname";

        /// <summary>Noun: Datapoint read method access.</summary>
        public const string ReadOperation = "ReadOperation";

        /// <summary>Recurrence of a timer (i.e. 0 sec. for ONCE, x sec. for CYCLIC timer type)</summary>
        public const string Recurrence = "Recurrence";

        /// <summary>Noun: Removable attribute for GaengeElementType (GaengeDevice, GaengeScene).</summary>
        public const string Removable = "Removable";

        /// <summary>Noun: Datatype resolution (reducible and unreducible).</summary>
        public const string Resolution = "Resolution";

        /// <summary>Root node for the rest data model</summary>
        public const string RestDataModel = "RestDataModel";

        /// <summary>Noun: A scene.</summary>
        public const string Scene = "Scene";

        /// <summary>Noun: Data points in a scene.</summary>
        public const string SceneDataPoint = "SceneDataPoint";

        /// <summary>Noun: Data points per specific Scene.</summary>
        public const string SceneDataPoints = "SceneDataPoints";

        /// <summary>Noun: Scenes in a project.</summary>
        public const string Scenes = "Scenes";

        /// <summary>Noun: Constraints on scene functionality.</summary>
        public const string ScenesConstraints = "ScenesConstraints";

        /// <summary>Noun: A scene set.</summary>
        public const string SceneSet = "SceneSet";

        /// <summary>Noun: Maximum number of data points in all scenes of a single scene set.</summary>
        public const string SceneSetDataPointsPerSceneSet = "SceneSetDataPointsPerSceneSet";

        /// <summary>Noun: Maximum number of scenes in a single scene set.</summary>
        public const string ScenesPerSceneSet = "ScenesPerSceneSet";

        /// <summary>Noun: activation state of the second time-period</summary>
        public const string SecondTimePeriodActive = "SecondTimePeriodActive";

        /// <summary>Noun: Self URL for the given Resource.</summary>
        public const string SelfUrl = "selfurl";

        /// <summary>Noun: Bit length of a type of information.</summary>
        public const string SizeInBit = "SizeInBit";

        /// <summary>Noun: A key for channel identification, used for persistence.</summary>
        public const string SmartIndex = "SmartIndex";

        /// <summary> Noun: Time of day.</summary>
        public const string StartTime = "StartTime";

        /// <summary>Noun: Time of day.</summary>
        public const string StopTime = "StopTime";

        /// <summary>Noun: subnet mask</summary>
        public const string SubnetMask = "SubnetMask";

        /// <summary>Noun: Sub title.</summary>
        public const string SubTitle = "subtitle";

        /// <summary>Noun: Function value subtype URN.</summary>
        public const string Subtype = "Subtype";

        /// <summary>Noun: Amount of database sharding for a timer's configured switch times.</summary>
        public const string SwitchTimesPerTimer = "SwitchTimesPerTimer";

        /// <summary>Enumeration constants that highlight if the iSMGlocal access is AES KNX or PC</summary>
        public const string SystemType = "SystemType";

        /// <summary>Noun: Maximum amount of standard device tlies.</summary>
        public const string Tilesize = "Tilesize";

        /// <summary>Noun: Time of day</summary>
        public const string Time = "Time";

        /// <summary>Noun: Hours of the day in which the timer runs.</summary>
        public const string TimePeriodic = "TimePeriodic";

        /// <summary>Noun: Timer.</summary>
        public const string Timer = "Timer";

        /// <summary>Noun: Constraints on timer functionality.</summary>
        public const string TimerConstraints = "TimerConstraints";

        /// <summary>Noun: An XML attribute that describes the time-based retriction in accessing a channel.</summary>
        public const string TimeRestrictedAccessActive = "TimeRestrictedAccessActive";

        /// <summary>Noun: Timers in a project.</summary>
        public const string Timers = "Timers";

        /// <summary>Noun: Timer type (Once, Cyclic or Daily).</summary>
        public const string TimerType = "TimerType";

        /// <summary>Noun: Title.</summary>
        public const string Title = "Title";

        /// <summary>Noun: Count of configured data points per scene set.</summary>
        public const string TriggerDataPointsPerSceneSet = "TriggerDataPointsPerSceneSet";

        /// <summary>Noun: Type.</summary>
        public const string Type = "Type";

        /// <summary>Noun: Trade</summary>
        public const string Trade = "Trade";

        /// <summary>Noun: Portal content type attribute</summary>
        public const string TypeAttribute = "type";

        /// <summary>Applications media type</summary>
        public const string TypeContent = "application/xml";

        /// <summary>Noun: UAID.</summary>
        public const string Uaid = "uaid";

        /// <summary>Noun: UID.</summary>
        public const string Uid = "uid";

        /// <summary> Noun: Ui sort index.</summary>
        public const string UiSortIndex = "UiSortIndex";

        /// <summary>Noun: Ui type.</summary>
        public const string UiType = "UiType";

        /// <summary>Noun: Unit</summary>
        public const string Unit = "Unit";

        /// <summary>Noun: Update date.</summary>
        public const string Updated = "updated";

        /// <summary>Noun: URN.</summary>
        public const string Urn = "Urn";

        /// <summary>Noun: Defines if the Selsatia Portal password should be used to authenticate to a virtual device.</summary>
        public const string UseProjectPasswordAsDevicePassword = "UseProjectPasswordAsDevicePassword";

        /// <summary>Noun: XML attribute that contains a weak user login id.</summary>
        public const string UserId = "UserId";

        /// <summary>Noun: XML attribute that contains a strong user login password.</summary>
        public const string UserPassword = "Password";

        /// <summary>Noun: XML attribute that holds a password comment</summary>
        public const string UserPasswordComment = "PasswordComment";

        /// <summary>Noun: XML attribute to define if the password has to be reseted</summary>
        public const string ResetUserPassword = "ResetPassword";

        /// <summary>Noun: XML attribute that contains the role of a portal user.</summary>
        public const string UserRole = "Role";

        /// <summary>Noun: Valdity date</summary>
        public const string Validity = "Validity";

        public const string ValidityNextTriggerTime = "ValidityNextTriggerTime";

        /// <summary>Noun: Value</summary>
        public const string Value = "Value";

        /// <summary>Noun: Function value subtype Urn</summary>
        public const string ValueSubTypeUrn = "ValueSubTypeUrn";

        /// <summary>Noun: Function value type Urn</summary>
        public const string ValueTypeUrn = "ValueTypeUrn";

        /// <summary>Tag or tag field for the software version of a device</summary>
        public const string Version = "Version";

        /// <summary>Noun: Version information tag.</summary>
        public const string VersionInformation = "VersionInformation";

        /// <summary>Noun: Version informations tag.</summary>
        public const string VersionInformations = "VersionInformations";

        /// <summary>Noun: Version history item (in ProjectVersionHistory)</summary>
        public const string Versions = "Versions";

        /// <summary>Noun: An xml attribute that specifies if a device, scene or gae is visible on a visualization.</summary>
        public const string Visible = "Visible";

        /// <summary>Noun: Constraints on visualization functionality.</summary>
        public const string VisualizationConstraints = "VisualizationConstraints";

        /// <summary>Noun: Days of a week, plural</summary>
        public const string WeekDays = "WeekDays";

        /// <summary>Noun: Days of a week in which the timer runs (access control).</summary>
        public const string WeekDaysAccess = "WeekDaysAccess";

        /// <summary>Noun: Days of the week in which the timer runs.</summary>
        public const string WeekPeriodic = "WeekPeriodic";

        /// <summary>Noun: Datapoint write method access.</summary>
        public const string WriteOperation = "WriteOperation";

        /// <summary>Noun: TimeZone</summary>
        public const string TimeZoneId = "TimeZoneId";

        /// <summary>Noun: Separator between Latitude and Longitude</summary>
        public const char LatitudeLongitudeSeparator = ',';

        /// <summary>Noun: Defines if the Selsatia Portal feature should be activated.</summary>
        public const string UseSelsatiaPortal = "UseSelsatiaPortal";

        /// <summary>Noun: Defines if the OpenVPN feature should be activated.</summary>
        public const string UseOpenVPN = "UseOpenVPN";

        /// <summary>Noun: The Selsatia Portal password that is used for OpenVPN connections.</summary>
        public const string PortalPassword = "PortalPassword";

        /// <summary>Noun: Portal server hostname.</summary>
        public const string PortalServer = "PortalServer";

        /// <summary>Noun: Portal update interval.</summary>
        public const string UpdateInterval = "UpdateInterval";

        /// <summary>Noun: Portal host name.</summary>
        public const string PortalHostName = "PortalHostName";

        /// <summary>Noun: VPN server name.</summary>
        public const string VpnServerName = "VpnServerName";

        /// <summary>Noun: VPN installer port.</summary>
        public const string VpnInstallerPort = "VpnInstallerPort";

        /// <summary>Noun: VPN user port.</summary>
        public const string VpnUserPort = "VpnUserPort";

        /// <summary>Noun: User-defined order</summary>
        public const string SortIndex = "sortindex";

        /// <summary>Noun: HistoryPoint tag.</summary>
        public const string HistoryPoint = "HistoryPoint";

        /// <summary>Noun: Action attribute of the HistoryPoint tag.</summary>
        public const string Action = "action";

        /// <summary>Noun: Version attribute of the HistoryPoint tag.</summary>
        public const string HistoryVersion = "version";

        /// <summary>Noun: OldValue attribute of the HistoryPoint tag.</summary>
        public const string OldVersion = "oldVersion";

        /// <summary>Noun: NewValue attribute of the HistoryPoint tag.</summary>
        public const string NewVersion = "newVersion";

        /// <summary>Noun: DataModelVersion attribute of the HistoryPoint tag.</summary>
        public const string HistoryDataModelVersion = "dataModelVersion";

        /// <summary>Noun: OldDataModelVersion attribute of the HistoryPoint tag.</summary>
        public const string OldDataModelVersion = "oldDataModelVersion";

        /// <summary>Noun: NewDataModelVersion attribute of the HistoryPoint tag.</summary>
        public const string NewDataModelVersion = "newDataModelVersion";

        /// <summary>Noun: DateTime attribute of the HistoryPoint tag.</summary>
        public const string DateTime = "dateTime";

        /// <summary>Noun: Contact Details: Customer Id</summary>
        public const string CustomerId = "CustomerId";

        /// <summary>Noun: Contact Details: First name.</summary>
        public const string FirstName = "FirstName";

        /// <summary>Noun: Contact Details: Last name.</summary>
        public const string LastName = "LastName";

        /// <summary>Noun: Contact Details: Company name</summary>
        public const string CompanyName = "CompanyName";

        /// <summary>Noun: Contact Details: Position at company name</summary>
        public const string CompanyPosition = "CompanyPosition";

        /// <summary>Noun: Contact Details: Street name</summary>
        public const string Street = "Street";

        /// <summary>Noun: Contact Details: House number</summary>
        public const string HouseNumber = "HouseNumber";

        /// <summary>Noun: Contact Details: Post code</summary>
        public const string PostCode = "PostCode";

        /// <summary>Noun: Contact Details: City</summary>
        public const string City = "City";

        /// <summary>Noun: Contact Details: Country</summary>
        public const string Country = "Country";

        /// <summary>Noun: Contact Details: Phone number</summary>
        public const string PhoneNumber = "PhoneNumber";

        /// <summary>Noun: Contact Details: Fax number</summary>
        public const string FaxNumber = "FaxNumber";

        /// <summary>Noun: Contact Details: Mobile phone number</summary>
        public const string MobilePhoneNumber = "MobilePhoneNumber";

        /// <summary>Noun: Contact Details: Email adress</summary>
        public const string EmailAddress = "EmailAddress";

        /// <summary>Noun: DeviceConnector: indicates email address, which was used for last sda registration</summary>
        public const string LastSetSdaPortalEmail = "LastSetSdaPortalEmail";

        /// <summary>Noun: DeviceConnectors: indicates if the iSMGlocal has remote access enabled</summary>
        public const string RemoteAccessEnabled = "RemoteAccessEnabled";

        /// <summary>Noun: used to save values in general</summary>
        public const string SaveValue = "SaveValue";

        /// <summary>Noun: used to describe primary DNS</summary>
        public const string PrimaryDNS = "PrimaryDNS";

        /// <summary>Noun: used to describe secondaty DNS</summary>
        public const string SecondaryDNS = "SecondaryDNS";

        /// <summary>Noun: used to activate or deactivate NTP</summary>
        public const string NtpActive = "NtpActive";

        /// <summary>Noun: used to describe server adress of NTP server</summary>
        public const string NtpServerAddress = "NtpServerAddress";

        /// <summary>Noun: used to describe User Tags</summary>
        public const string UserDefinedTags = "UserTags";

        /// <summary>Noun: used to describe a single used defined Tag</summary>
        public const string UserDefinedTag = "UserTag";

        /// <summary>Noun: used to identify if a iSMG shows its hierarchical view</summary>
        public const string ShowHierarchical = "ShowHierarchical";

        /// <summary>Noun: used to signal the iSMGs commissioning state</summary>
        public const string CommissioningState = "CommissioningState";

        /// <summary>Noun: signals if the iSMG remote access service is active</summary>
        public const string IsRemoteAccessActive = "IsRemoteAccessActive";

        /// <summary>Noun: signals if the smart device acces service is active</summary>
        public const string IsSdaActive = "IsSdaActive";

        /// <summary>Noun: the short connector id of the smart device access service</summary>
        public const string SdaShortConnectorId = "SdaShortConnectorId";

        /// <summary>Noun: the authorization key of the smart device access service</summary>
        public const string SdaAuthorizationKey = "SdaAuthorizationKey";

        /// <summary>Noun: the the authorization key name of the smart device access service</summary>
        public const string SdaAuthorizationKeyName = "SdaAuthorizationKeyName";

        /// <summary>Noun: automatic connect on device startup</summary>
        public const string SdaAutoConnect = "SdaAutoConnect";

        /// <summary>Noun: the device name of the smart device access service</summary>
        public const string SdaDeviceName = "SdaDeviceName";

        /// <summary>Noun: used for function dependency parameter</summary>
        public const string DependencyParameter = "DependencyParameter";

        /// <summary>Noun: used for function dependency condition</summary>
        public const string DependencyConditions = "DependencyCondition";

        /// <summary>Noun: collection of changes to obvobex</summary>
        public const string ConfigurationChangeTracking = "ConfigurationChangeTracking";

        /// <summary>Noun: state for each change (received, failed, ..)</summary>
        public const string State = "State";

        /// <summary>Noun: timestamp for each change</summary>
        public const string Timestamp = "Timestamp";

        /// <summary>Noun: obvobex version changed with each change to configuration</summary>
        public const string ObvobexChangeId = "ObvobexChangeId";

        /// <summary>Noun: obvobex version of the last successfully applied configuration set</summary>
        public const string SuccessConfigurationId = "SuccessConfigurationId";

        /// <summary>Noun: Refers to KNX integration, bases on GroupAddressing</summary>
        public const string UseKnx = "UseKnx";

        /// <summary>Noun: A Flag which shows the iSMG which device is actively used as a visu master</summary>
        public const string IsVisuMaster = "IsVisuMaster";

        /// <summary>Noun: A Flag which shows the iSMG which device is actively used as a fuction master</summary>
        public const string IsFeatureMaster = "IsFeatureMaster";

        /// <summary>Noun: State additions for components</summary>
        public const string ComponentStates = "ComponentStates";

        /// <summary>Noun: State additions for components</summary>
        public const string ComponentState = "ComponentState";

        /// <summary>Noun: Indicates wether Intercom is secured by implementing a date/time security</summary>
        public const string TrustedIntercom = "TrustedIntercom";

        /// <summary>Noun: assignment type of a knx entity (component parameter) (auto, manual)</summary>
        public const string AssignmentType = "AssignmentType";

        /// <summary>Noun: assignment selection (selected group or group list) of a KNX entity (component parameter</summary>
        public const string AssignmentSelection = "AssignmentSelection";

        /// <summary>Noun: User account flag: iSMG does restrict the access of users accounts to pages</summary>
        public const string UserRestricted = "UserRestricted";

        /// <summary>Noun: Indicates wether a component has configurable (knxintegrated) time-switchtimes</summary>
        public const string SupportsTimer = "SupportsTimer";

        /// <summary>Noun: KNX Readgroup Address</summary>
        public const string ReadGroupAddress = "ReadGroupAddress";

        /// <summary>Noun: KNX WriteGrupp Address</summary>
        public const string WriteGroupAddress = "WriteGroupAddress";

        /// <summary>Noun: KNX Listener Group Addresses</summary>
        public const string ListenerGroupAddresses = "ListenerGroupAddresses";

        /// <summary>Noun: KNX Group Address (Off/On Version)</summary>
        public const string GroupAddress = "GroupAddress";

        /// <summary>Noun: Datatype in Textformat (instead of enum from knx) (possible nodes: 1.001 (OffOn), 1.010 (Start/Stop), 14.056 (Dimness), 232 (RGB))</summary>
        public const string DataTypeKnxString = "DataTypeKnxString";

        /// <summary>Noun: WPG File Datatype as number (OffOn, StartStop, UpDown,....)</summary>
        public const string DataTypeKnx = "DataTypeKnx";

        /// <summary>Noun: Flag which defines if an iSMG has an active KNX integration</summary>
        public const string KnxIntegration = "KnxIntegration";

        /// <summary> Noun: Flag that defines if the iSMG has a virtual or local knx project loaded  </summary>
        public const string ObvobexProjectLoaded = "ObvobexProjectLoaded";

        /// <summary>Noun: The serialized version of type KnxGroupAddressStyle.</summary>
        public const string GroupAddressStyle = "GroupAddressStyle";

        /// <summary>Multiple device parameters in a configuration set</summary>
        public const string DeviceParameters = "DeviceParameters";

        /// <summary>
        /// The tag text is "TypedElementParameters", which differs from the member name, so a
        /// search by the member name as text would not find the element.
        /// </summary>
        public const string TypedElementParameterSet = "TypedElementParameters";

        /// <summary>parent node SyriTro</summary>
        public const string SyriTro = "SyriTro";

        /// <summary>The state of syriTroAssistantFinished</summary>
        public const string SyriTroAssistantFinished = "SyriTroAssistantFinished";

        /// <summary>Indicates whether the recommended updates should be installed automatically without asking.</summary>
        public const string RecommendedUpdatesAlways = "RecommendedUpdatesAlways";

        /// <summary>Noun: The dialog form</summary>
        public const string InstallerNotes = "InstallerNotes";

        /// <summary>Noun: Unsuported Usage since 2014-07-18 (Was used in Portal4project)</summary>
        public const string CommissioningUploadGuid = "CommissioningUploadGuid";

        /// <summary>Noun: Unsuported Usage since 2014-07-18 (Was used in Portal4project)</summary>
        public const string CommissioningSnapshotGuid = "CommissioningSnapshotGuid";

        /// <summary>Noun: Tag used in DeviceCredentials files</summary>
        public const string LastCommissioningInconclusive = "LastCommissioningInconclusive";

        /// <summary>Noun: Tag used in DeviceCredentials files</summary>
        public const string DeviceCredentialsContent = "DeviceCredentialsContent";

        // DxSequence View
        public const string ActiveStep = "ActiveStep";

        // DxAtomView
        public const string CurrentLevelId = "CurrentLevelId";
        /// <summary>
        /// Holds the tag text for the selected item next to CurrentLevelId; both belong to the same
        /// view group as the comment above them.
        /// </summary>
        public const string SelectedItemId = "SelectedItemId";
        /// <summary>
        /// This value is lowercase "id", while the Id constant is "Id". XML names are
        /// case-sensitive, so the two never match the same node and cannot be swapped.
        /// </summary>
        public const string AtomId = "id";

        //The action attribute of the CommissioningAction tag
        public const string CommissioningAction = "CommissioningAction";

        //The root node of a CommissioningItem
        public const string CommissioningItemRootNode = "CommissioningItem";

        //The supported information link types, which is a list of category value pairs separated by ';'.
        public const string SupportedSubComponents = "SupportedSubComponents";

        //The character to separate user tags
        public const char UserTagSeparator = ';';

        /// <summary>
        /// Plural container tag whose children use the HashSet tag; the values differ only by the
        /// trailing "s".
        /// </summary>
        public const string HashSets = "HashSets";

        /// <summary>
        /// Singular tag for one entry inside the HashSets container.
        /// </summary>
        public const string HashSet = "HashSet";

        /// <summary>
        /// Tag for a single hash value.
        /// </summary>
        public const string Hash = "Hash";

        /// <summary>
        /// Singular tag for one link; the value must stay exactly "AssociationLink" so existing
        /// project XML still matches.
        /// </summary>
        public const string AssociationLink = "AssociationLink";

        /// <summary>
        /// Container tag holding AssociationLink children; the value differs from the singular only
        /// by the trailing "s".
        /// </summary>
        public const string AssociationLinks = "AssociationLinks";

        #endregion
    }
}
