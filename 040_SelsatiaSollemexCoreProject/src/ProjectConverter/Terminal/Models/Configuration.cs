/*
 * Defines an object tree for a configuration. At the top are a header with file and terminal parts
 * and a list of projects. Each project branches into floors, rooms, locations, devices, rockers
 * and buttons. It also holds product sets with their products, and scenes with group addresses.
 * All properties have internal setters, so only code in the same assembly can fill the tree, and
 * other callers read it through the interfaces. Every value-typed property is nullable, so a value
 * absent from the source stays null instead of becoming 0 or false. Cross references, such as a
 * button's scene or function, are plain int ids rather than object links.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Root of the tree. Header and Projects are both null until assembly code assigns them, and
    /// Projects can hold several projects.
    /// </summary>
    public class Configuration : IConfiguration
    {
        public IHeader Header { get; internal set; }
        public IEnumerable<IProject> Projects { get; internal set; }

        /// <summary>
        /// Groups the file and terminal parts of the header. Either part may be null when it was
        /// not assigned.
        /// </summary>
        public class ConfigurationHeader : IHeader
        {
            public IHeaderFile File { get; internal set; }
            public IHeaderTerminal Terminal { get; internal set; }
        }

        /// <summary>
        /// Version and Hash are plain strings and are not parsed or checked here. Created is null
        /// when no date was set.
        /// </summary>
        public class HeaderFile : IHeaderFile
        {
            public String Version { get; internal set; }
            public DateTime? Created { get; internal set; }
            public String Hash { get; internal set; }
        }

        /// <summary>
        /// Version is a string here, while the mapping service takes an int terminal version, so
        /// this value is not directly usable as a mapping key.
        /// </summary>
        public class HeaderTerminal : IHeaderTerminal
        {
            public String Version { get; internal set; }
            public String Instance { get; internal set; }
        }

        /// <summary>
        /// One project. The settings sections are single objects that may each be null, while
        /// floors, product sets and scenes are sequences.
        /// </summary>
        public class Project : IProject
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Description { get; internal set; }
            public int? TypeId { get; internal set; }
            /// <summary>
            /// Uses the same nullable enum type as Function.SystemId, so a project value and a
            /// function value can be compared without conversion.
            /// </summary>
            public SystemIdEnum? SystemId { get; internal set; }
            public int? Number { get; internal set; }
            /// <summary>
            /// Manufacturer carries its own Id. Products and room switches store a ManufacturerId
            /// int rather than holding a Manufacturer object.
            /// </summary>
            public IEnumerable<IManufacturer> Manufacturers { get; internal set; }
            public IEnumerable<IOption> Options { get; internal set; }

            public IProjectCalculation Calculation { get; internal set; }
            public IProjectSwitchRange SwitchRange { get; internal set; }
            public IProjectCustomer Customer { get; internal set; }
            public IProjectNetwork Network { get; internal set; }
            public IProjectDoorCommunication DoorCommunication { get; internal set; }

            /// <summary>
            /// System.Version is a reference type, so it is null when unset and compares component
            /// by component rather than as text.
            /// </summary>
            public Version Version { get; internal set; }

            public DateTime? Created { get; internal set; }
            public DateTime? Changed { get; internal set; }

            /// <summary>
            /// These sequences stay null, not empty, when never assigned, so a consumer has to
            /// check before enumerating them.
            /// </summary>
            public IEnumerable<IFloor> Floors { get; internal set; }
            public IEnumerable<IProductSet> ProductSets { get; internal set; }
            public IEnumerable<IScene> Scenes { get; internal set; }
        }

        public class Manufacturer : IManufacturer
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Usage { get; internal set; }
        }

        /// <summary>
        /// A free name/value pair with an optional group, all as strings. Nothing here enforces a
        /// value type or unique names.
        /// </summary>
        public class Option : IOption
        {
            public String Name { get; internal set; }
            public String Value { get; internal set; }
            public String Group { get; internal set; }
        }

        /// <summary>
        /// The three AutoBoolEnum values share their names with members of the factors and hourly
        /// rates objects.
        /// </summary>
        public class ProjectCalculation : IProjectCalculation
        {
            public int? PlanningBasisId { get; internal set; }
            public int? PlanningTypeId { get; internal set; }
            public string PlanningBasisLight { get; internal set; }
            public string PlanningBasisShadow { get; internal set; }
            public string PlanningBasisClimate { get; internal set; }
            public AutoBoolEnum? Installation { get; internal set; }
            public AutoBoolEnum? Programming { get; internal set; }
            public AutoBoolEnum? WiringSystem { get; internal set; }
            /// <summary>
            /// Factors, hourly rates and extra rates are separate objects, and any of them may be
            /// null independently of the others.
            /// </summary>
            public ICalculationFactors Factors { get; internal set; }
            public ICalculationHourlyRates HourlyRates { get; internal set; }
            public ICalculationExtraRates ExtraRates { get; internal set; }
        }
        /// <summary>
        /// Every factor is a nullable double, so a missing factor is null rather than 0 or 1.
        /// </summary>
        public class CalculationFactors : ICalculationFactors
        {
            public double? Installation { get; internal set; }
            public double? Programming { get; internal set; }
            public double? WiringSystem { get; internal set; }
            public double? BasicCosts { get; internal set; }
        }
        public class CalculationHourlyRates : ICalculationHourlyRates
        {
            public double? Installation { get; internal set; }
            public double? Programming { get; internal set; }
            public double? WiringSystem { get; internal set; }
        }
        public class CalculationExtraRates : ICalculationExtraRates
        {
            public double? Article { get; internal set; }
            public double? ArticleRittal { get; internal set; }
        }
        /// <summary>
        /// A project-wide switch choice made of three ids. RoomSwitch implements the same interface
        /// and adds a ManufacturerId.
        /// </summary>
        public class ProjectSwitchRange : IProjectSwitchRange
        {
            public int? Id { get; internal set; }
            public int? ColorId { get; internal set; }
            public int? FrameColorId { get; internal set; }
        }
        /// <summary>
        /// All customer data is kept as strings with no format checks. For example, ZipCode keeps
        /// leading zeros exactly as given.
        /// </summary>
        public class ProjectCustomer : IProjectCustomer
        {
            public String Name { get; internal set; }
            public String Contact { get; internal set; }
            public String Street { get; internal set; }
            public String ZipCode { get; internal set; }
            public String City { get; internal set; }
            public String Email { get; internal set; }
            public String Clerk { get; internal set; }
            public String InstallationContact { get; internal set; }
            public String Location { get; internal set; }
        }
        /// <summary>
        /// Three flags plus quantities and ids as nullable Int32. Null and zero stay distinct, so
        /// an absent quantity is not the same as a quantity of zero.
        /// </summary>
        public class ProjectNetwork : IProjectNetwork
        {
            public bool? VentilationPlate { get; internal set; }
            public bool? BlankingPanels { get; internal set; }
            public Boolean? Measurement { get; internal set; }
            public Int32? SocketStripQuantity { get; internal set; }
            public Int32? ComponentShelfFixedQuantity { get; internal set; }
            public Int32? ComponentShelfSlidingQuantity { get; internal set; }
            public Int32? PortAssignment { get; internal set; }
            public Int32? ConnectionTechnologyId { get; internal set; }
            public Int32? OpticalFibreConnectionId { get; internal set; }
            public Int32? PatchCableDeviceId { get; internal set; }
            public Int32? PatchCableRackId { get; internal set; }
            public Int32? RackVariantId { get; internal set; }
            public Int32? PhonePanelId { get; internal set; }
            public Int32? UpsId { get; internal set; }
        }
        /// <summary>
        /// Holds door communication flags and four fixed door-bell slots. The slots are separate
        /// strings rather than a list, so a fifth bell has no place without a new property.
        /// </summary>
        public class ProjectDoorCommunication : IProjectDoorCommunication
        {
            public Boolean? MobileAppControl { get; internal set; }
            public Boolean? PreliminaryNotes { get; internal set; }
            public Boolean? NewDoorBellperFloor { get; internal set; }
            public Boolean? DoorBellsInSameNetwork { get; internal set; }
            public String DoorBell1 { get; internal set; }
            public String DoorBell2 { get; internal set; }
            public String DoorBell3 { get; internal set; }
            public String DoorBell4 { get; internal set; }
            public Int32? CableLayingId { get; internal set; }
        }

        /// <summary>
        /// Level and DistributionBox are plain ints. Nothing here sorts floors by Level, so Floors
        /// keeps the order it was assigned in.
        /// </summary>
        public class Floor : IFloor
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Description { get; internal set; }
            public int? Level { get; internal set; }
            public int? DistributionBox { get; internal set; }
            public IEnumerable<IRoom> Rooms { get; internal set; }
        }

        /// <summary>
        /// Width, Height and Length are independent nullable doubles, so any one of them may be
        /// missing while the others are set.
        /// </summary>
        public class Room : IRoom
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Description { get; internal set; }
            public int? TypeId { get; internal set; }
            public double? Width { get; internal set; }
            public double? Height { get; internal set; }
            public double? Length { get; internal set; }
            public int? StarCategoryId { get; internal set; }
            public IRoomSwitch Switch { get; internal set; }
            /// <summary>
            /// Functions and Locations are separate lists. A Button reaches a function only through
            /// its FunctionId value, not through a reference.
            /// </summary>
            public IEnumerable<IFunction> Functions { get; internal set; }
            public IEnumerable<IProjectLocation> Locations { get; internal set; }
        }

        /// <summary>
        /// Implements both switch interfaces, so a room switch can be passed wherever a
        /// project-level switch range is expected, with ManufacturerId as an extra.
        /// </summary>
        public class RoomSwitch : IRoomSwitch, IProjectSwitchRange
        {
            public int? Id { get; internal set; }
            public int? ColorId { get; internal set; }
            public int? FrameColorId { get; internal set; }
            public int? ManufacturerId { get; internal set; }
        }

        /// <summary>
        /// One function of a room. FunctionForId and ProductSetId are int ids rather than object
        /// references.
        /// </summary>
        public class Function : IFunction
        {
            public int? Id { get; internal set; }
            public int? TypeId { get; internal set; }
            public SystemIdEnum? SystemId { get; internal set; }
            public String Name { get; internal set; }
            public String Group { get; internal set; }
            public int? MembersQuantity { get; internal set; }
            public int? UsageDoorBell { get; internal set; }
            public int? FunctionForId { get; internal set; }
            public int? ProductSetId { get; internal set; }
            public IEnumerable<IGroupAddress> GroupAddresses { get; internal set; }
        }

        /// <summary>
        /// Used by both functions and scenes. Every field, including Address and DptId, is kept as
        /// a string without parsing.
        /// </summary>
        public class GroupAddress : IGroupAddress
        {
            public string Action { get; internal set; }
            public string Address { get; internal set; }
            public string AddressName { get; internal set; }
            public string DptId { get; internal set; }
            public string DptName { get; internal set; }
        }

        /// <summary>
        /// A location inside a room that holds the devices. Its ids and both flags are nullable.
        /// </summary>
        public class ProjectLocation : IProjectLocation
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Description { get; internal set; }
            public int? TypeId { get; internal set; }
            public int? KindId { get; internal set; }
            public int? TouchpanelId { get; internal set; }
            public int? CeilingTypeId { get; internal set; }
            public bool? ExtendedConfiguration { get; internal set; }
            public bool? DaylightDependend { get; internal set; }
            public IEnumerable<IDevice> Devices { get; internal set; }
        }

        /// <summary>
        /// Installation and Settings are single nested objects that may be null. Rockers is a
        /// sequence.
        /// </summary>
        public class Device : IDevice
        {
            public int? Id { get; internal set; }
            public int? TypeId { get; internal set; }
            public String Description { get; internal set; }
            public int? DefaultPriorityId { get; internal set; }
            public string FrameGroup { get; internal set; }
            public string Display { get; internal set; }
            public IDeviceInstallation Installation { get; internal set; }
            public IDeviceSettings Settings { get; internal set; }
            public IEnumerable<IRocker> Rockers { get; internal set; }
        }

        public class DeviceInstallation : IDeviceInstallation
        {
            public double? Height { get; internal set; }
            public string Position { get; internal set; }
        }

        /// <summary>
        /// Holds a key-assignment flag plus two nested groups, one of lighting flags and one of
        /// temperature flags.
        /// </summary>
        public class DeviceSettings : IDeviceSettings
        {
            public bool? KeyAssignment { get; internal set; }
            public ISettingLighting Lighting { get; internal set; }
            public ISettingTemperature Temperature { get; internal set; }
        }

        public class SettingLighting : ISettingLighting
        {
            public bool? Keyboard { get; internal set; }
            public bool? Display { get; internal set; }
            public bool? UsageLed { get; internal set; }
        }

        public class SettingTemperature : ISettingTemperature
        {
            public bool? Lowering { get; internal set; }
            public bool? Comfort { get; internal set; }
        }

        /// <summary>
        /// Number is stored beside Id, and nothing here ties the order of the list to Number.
        /// </summary>
        public class Rocker : IRocker
        {
            public int? Id { get; internal set; }
            public int? Number { get; internal set; }
            public IEnumerable<IButton> Buttons { get; internal set; }
        }

        /// <summary>
        /// A button can hold a scene id, a function id and a preset id. Nothing here limits how
        /// many of them are set at once.
        /// </summary>
        public class Button : IButton
        {
            public int? Id { get; internal set; }
            public int? Number { get; internal set; }
            public string Label { get; internal set; }
            public int? SceneId { get; internal set; }
            public int? FunctionId { get; internal set; }
            public int? PresetId { get; internal set; }
            public int? ActionTypeId { get; internal set; }
            public int? ActionTypeValueId { get; internal set; }
            public string UserValue { get; internal set; }
        }

        /// <summary>
        /// The frame height and installation height are nullable doubles. Function.ProductSetId
        /// stores an int of the same kind as Id.
        /// </summary>
        public class ProductSet : IProductSet
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public double? FrameHeight { get; internal set; }
            public double? InstallationHeight { get; internal set; }
            public IEnumerable<IProduct> Products { get; internal set; }
        }

        /// <summary>
        /// Identifiers, links and units are strings, while price, time and material-cost figures
        /// are nullable doubles.
        /// </summary>
        public class Product : IProduct
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public int? Quantity { get; internal set; }
            public int? ManufacturerId { get; internal set; }
            public String PartnerArticle { get; internal set; }
            public String OrderNumber { get; internal set; }
            public String ArticleNumber { get; internal set; }
            public String Ean { get; internal set; }
            public double? GrossPrice { get; internal set; }
            public String Link { get; internal set; }
            /// <summary>
            /// PackagingUnits and ModuleWidth are strings, so any number inside them is not parsed
            /// here.
            /// </summary>
            public String PackagingUnits { get; internal set; }
            public String ModuleWidth { get; internal set; }
            public double? InstallationTime { get; internal set; }
            public double? ProgrammingTime { get; internal set; }
            public double? ConnectionTime { get; internal set; }
            public double? WiringSystemTime { get; internal set; }
            public double? ConnectionMaterialCosts { get; internal set; }
            public double? WiringSystemMaterialCosts { get; internal set; }
        }

        /// <summary>
        /// Scenes belong to the project, not to a room, and list their group addresses directly,
        /// using the same GroupAddress shape as functions.
        /// </summary>
        public class Scene : IScene
        {
            public int? Id { get; internal set; }
            public String Name { get; internal set; }
            public String Description { get; internal set; }
            public int? TypeId { get; internal set; }
            public IEnumerable<IGroupAddress> GroupAddresses { get; internal set; }
        }
    }
}
