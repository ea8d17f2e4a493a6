/*
 * Builds the configuration object model from an XML tree by walking it from the top down. Parse
 * reads the header and the projects. Each project then branches into its calculation, customer,
 * network and door communication data, its floors with rooms, functions, locations, devices,
 * rockers and buttons, and its product sets and scenes. Each single-object parser returns null
 * when its element is absent; otherwise it fills a new object from child elements looked up by the
 * names in ObjectNode and InformationNode. Each collection parser is a deferred iterator, so
 * nothing below a collection is read until the caller enumerates it. Scalar text goes through the
 * ParserBase helpers, and two enum readers here map unrecognised input to a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser
{
    /// <summary>
    /// The class holds no instance fields, only the static TerminalSystemTypes table, so a single
    /// instance can parse any number of documents one after another without carrying anything over
    /// between calls.
    /// </summary>
    public class ConfigurationParserV1 : ParserBase, IConfigurationParser
    {
        /// <summary>
        /// A null root gives null instead of throwing. Any non-null root always yields a
        /// Configuration, even when both children are missing: Header is then null and Projects is
        /// an empty sequence. The names are plain strings converted to XName, so they match only
        /// elements outside any XML namespace, and Element returns only the first matching direct
        /// child.
        /// </summary>
        public IConfiguration Parse(XElement configuration)
        {
            return configuration is null ? null : new Configuration
            {
                Header = this.ParseHeader(configuration.Element(ObjectNode.Header)),
                Projects = this.ParseProjects(configuration.Element(ObjectNode.Projects))
            };
        }

        /// <summary>
        /// Reads only the "file" and "terminal" children of the header element; any other children
        /// are ignored. Either of them may come back null on its own if its element is missing.
        /// </summary>
        private IHeader ParseHeader(XElement header)
        {
            return header is null ? null : new Configuration.ConfigurationHeader
            {
                File = this.ParseFile(header.Element(ObjectNode.File)),
                Terminal = this.ParseTerminal(header.Element(ObjectNode.Terminal))
            };
        }

        /// <summary>
        /// Version stays raw text here through ParseStringValue, whereas a project's version goes
        /// through ParseVersionValue. Text is therefore never compared or converted at this level,
        /// and Created is the only field given a typed conversion.
        /// </summary>
        private IHeaderFile ParseFile(XElement? file)
        {
            return file is null ? null : new Configuration.HeaderFile
            {
                Version = this.ParseStringValue(file.Element(InformationNode.Version)),
                Created = this.ParseDateTimeValue(file.Element(InformationNode.Created)),
                Hash = this.ParseStringValue(file.Element(InformationNode.Hash))
            };
        }

        /// <summary>
        /// Both values are taken as plain strings, so an instance that looks numeric is not
        /// converted and keeps whatever formatting the XML holds.
        /// </summary>
        private IHeaderTerminal ParseTerminal(XElement? terminal)
        {
            return terminal is null ? null : new Configuration.HeaderTerminal
            {
                Version = this.ParseStringValue(terminal.Element(InformationNode.Version)),
                Instance = this.ParseStringValue(terminal.Element(InformationNode.Instance))
            };
        }

        /// <summary>
        /// Returns a deferred iterator, so no project element is read when Parse returns. Each
        /// enumeration of the sequence walks the XML again and builds new project objects, and any
        /// change made to the tree in between shows up in the result. A missing "projects" element
        /// falls through the ?? to an empty sequence, so callers get no items rather than null.
        /// </summary>
        private IEnumerable<IProject> ParseProjects(XElement? projects)
        {
            // Elements yields only direct children named "project", in document order; children
            // with other names are skipped silently, and a project nested any deeper is not found.
            foreach (var project in projects?.Elements(ObjectNode.Project) ?? Enumerable.Empty<XElement>())
            {
                // Elements never yields null, so the null branch in ParseProject is not reached
                // from this loop.
                yield return this.ParseProject(project);
            }
        }

        /// <summary>
        /// Properties are assigned in the order written. The scalar and single-object ones are
        /// parsed at once, while Manufacturers, Options, Floors, ProductSets and Scenes hold
        /// deferred iterators that read their subtrees only when enumerated. The "version" text
        /// goes through ParseVersionValue, and Created and Changed go through ParseDateTimeValue,
        /// so their handling of missing or malformed text is whatever those ParserBase helpers do.
        /// </summary>
        private IProject ParseProject(XElement? project)
        {
            return project is null ? null : new Configuration.Project
            {
                Id = this.ParseIntegerValue(project.Element(InformationNode.Id)),
                Name = this.ParseStringValue(project.Element(InformationNode.Name)),
                Description = this.ParseStringValue(project.Element(InformationNode.Description)),
                TypeId = this.ParseIntegerValue(project.Element(InformationNode.TypeId)),
                SystemId = this.ParseSystemIdEnum(project.Element(InformationNode.SystemId)),
                Number = this.ParseIntegerValue(project.Element(InformationNode.Number)),
                Manufacturers = this.ParseManufacturers(project.Element(ObjectNode.Manufacturers)),
                Options = this.ParseOptions(project.Element(ObjectNode.Options)),
                Calculation = this.ParseCalculation(project.Element(ObjectNode.Calculation)),
                SwitchRange = this.ParseSwitchRange(project.Element(ObjectNode.SwitchRange)),
                Customer = this.ParseCustomer(project.Element(ObjectNode.Customer)),
                Network = this.ParseNetwork(project.Element(ObjectNode.Network)),
                DoorCommunication = this.ParseDoorCommunication(project.Element(ObjectNode.DoorCommunication)),
                Version = this.ParseVersionValue(project.Element(InformationNode.Version)),
                Created = this.ParseDateTimeValue(project.Element(InformationNode.Created)),
                Changed = this.ParseDateTimeValue(project.Element(InformationNode.Changed)),
                Floors = this.ParseFloors(project.Element(ObjectNode.Floors)),
                ProductSets = this.ParseProductSets(project.Element(ObjectNode.ProductSets)),
                Scenes = this.ParseScenes(project.Element(ObjectNode.Scenes))
            };
        }

        /// <summary>
        /// Follows the same deferred pattern as ParseProjects: a missing "manufacturers" element
        /// gives an empty sequence, and each enumeration builds fresh objects.
        /// </summary>
        private IEnumerable<IManufacturer> ParseManufacturers(XElement? manufacturers)
        {
            foreach (var manufacturer in manufacturers?.Elements(ObjectNode.Manufacturer) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseManufacturer(manufacturer);
            }
        }

        /// <summary>
        /// Usage is read from the "description" child element; the manufacturer element is never
        /// checked for a separate usage element.
        /// </summary>
        private IManufacturer ParseManufacturer(XElement? manufacturer)
        {
            return manufacturer is null ? null : new Configuration.Manufacturer
            {
                Id = this.ParseIntegerValue(manufacturer.Element(InformationNode.Id)),
                Name = this.ParseStringValue(manufacturer.Element(InformationNode.Name)),
                Usage = this.ParseStringValue(manufacturer.Element(InformationNode.Description))
            };
        }

        /// <summary>
        /// Yields one option per direct "option" child of the options element, in document order,
        /// reading them only when the sequence is enumerated.
        /// </summary>
        private IEnumerable<IOption> ParseOptions(XElement? options)
        {
            foreach (var option in options?.Elements(ObjectNode.Option) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseOption(option);
            }
        }

        /// <summary>
        /// Name, Value and Group all stay strings, so any typed meaning of Value is left for
        /// whoever consumes the option. Two options with the same name are both kept.
        /// </summary>
        private IOption ParseOption(XElement? option)
        {
            return option is null ? null : new Configuration.Option
            {
                Name = this.ParseStringValue(option.Element(InformationNode.Name)),
                Value = this.ParseStringValue(option.Element(InformationNode.Value)),
                Group = this.ParseStringValue(option.Element(InformationNode.Group))
            };
        }

        /// <summary>
        /// The three flags go through ParseAutoBoolEnum with its Auto default, so a missing or
        /// unrecognised flag reads as Auto, not as False. Factors, HourlyRates and ExtraRates are
        /// single nested objects that each become null when their element is missing.
        /// </summary>
        private IProjectCalculation ParseCalculation(XElement? calculation)
        {
            return calculation is null ? null : new Configuration.ProjectCalculation
            {
                PlanningBasisId = this.ParseIntegerValue(calculation.Element(InformationNode.PlanningBasisId)),
                PlanningTypeId = this.ParseIntegerValue(calculation.Element(InformationNode.PlanningTypeId)),
                PlanningBasisLight = this.ParseStringValue(calculation.Element(InformationNode.PlanningBasisLight)),
                PlanningBasisShadow = this.ParseStringValue(calculation.Element(InformationNode.PlanningBasisShadow)),
                PlanningBasisClimate =
                    this.ParseStringValue(calculation.Element(InformationNode.PlanningBasisClimate)),
                Installation = this.ParseAutoBoolEnum(calculation.Element(InformationNode.Installation)),
                Programming = this.ParseAutoBoolEnum(calculation.Element(InformationNode.Programming)),
                WiringSystem = this.ParseAutoBoolEnum(calculation.Element(InformationNode.WiringSystem)),
                Factors = this.ParseFactors(calculation.Element(ObjectNode.Factors)),
                HourlyRates = this.ParseHourlyRates(calculation.Element(ObjectNode.HourlyRates)),
                ExtraRates = this.ParseExtraRates(calculation.Element(ObjectNode.ExtraRates))
            };
        }

        /// <summary>
        /// Reads "installation", "programming" and "wiring_system" again, but as numbers and from
        /// the factors element. Because Element looks only at direct children, they never collide
        /// with the flag elements of the same names in the calculation element.
        /// </summary>
        private ICalculationFactors ParseFactors(XElement? factors)
        {
            return factors is null ? null : new Configuration.CalculationFactors
            {
                Installation = this.ParseDoubleValue(factors.Element(InformationNode.Installation)),
                Programming = this.ParseDoubleValue(factors.Element(InformationNode.Programming)),
                WiringSystem = this.ParseDoubleValue(factors.Element(InformationNode.WiringSystem)),
                BasicCosts = this.ParseDoubleValue(factors.Element(InformationNode.BasicCosts))
            };
        }

        /// <summary>
        /// Same child names as the factors but read from the "hourly_rates" element; there is no
        /// basic-cost entry here, so only three numbers are filled.
        /// </summary>
        private ICalculationHourlyRates ParseHourlyRates(XElement? hourlyRates)
        {
            return hourlyRates is null ? null : new Configuration.CalculationHourlyRates
            {
                Installation = this.ParseDoubleValue(hourlyRates.Element(InformationNode.Installation)),
                Programming = this.ParseDoubleValue(hourlyRates.Element(InformationNode.Programming)),
                WiringSystem = this.ParseDoubleValue(hourlyRates.Element(InformationNode.WiringSystem))
            };
        }

        /// <summary>
        /// The source element is named "extra_charges", as set in ObjectNode.ExtraRates, even
        /// though the model type speaks of extra rates.
        /// </summary>
        private ICalculationExtraRates ParseExtraRates(XElement? extraRates)
        {
            return extraRates is null ? null : new Configuration.CalculationExtraRates
            {
                Article = this.ParseDoubleValue(extraRates.Element(InformationNode.Article)),
                ArticleRittal = this.ParseDoubleValue(extraRates.Element(InformationNode.ArticleRittal))
            };
        }

        /// <summary>
        /// Only identifiers are read here, kept as integers; nothing checks that ColorId or
        /// FrameColorId match a known switch range.
        /// </summary>
        private IProjectSwitchRange ParseSwitchRange(XElement? switchRange)
        {
            return switchRange is null ? null : new Configuration.ProjectSwitchRange
            {
                Id = this.ParseIntegerValue(switchRange.Element(InformationNode.Id)),
                ColorId = this.ParseIntegerValue(switchRange.Element(InformationNode.ColorId)),
                FrameColorId = this.ParseIntegerValue(switchRange.Element(InformationNode.FrameColorId))
            };
        }

        /// <summary>
        /// Every field stays a string, including ZipCode and Email, and their format is not checked
        /// at this level.
        /// </summary>
        private IProjectCustomer ParseCustomer(XElement? customer)
        {
            return customer is null ? null : new Configuration.ProjectCustomer
            {
                Name = this.ParseStringValue(customer.Element(InformationNode.Name)),
                Contact = this.ParseStringValue(customer.Element(InformationNode.Contact)),
                Street = this.ParseStringValue(customer.Element(InformationNode.Street)),
                ZipCode = this.ParseStringValue(customer.Element(InformationNode.ZipCode)),
                City = this.ParseStringValue(customer.Element(InformationNode.City)),
                Email = this.ParseStringValue(customer.Element(InformationNode.Email)),
                Clerk = this.ParseStringValue(customer.Element(InformationNode.Clerk)),
                InstallationContact =
                    this.ParseStringValue(customer.Element(InformationNode.InstallationContact)),
                Location = this.ParseStringValue(customer.Element(InformationNode.Location))
            };
        }

        /// <summary>
        /// Three yes/no settings go through ParseBoolValue and the quantities and identifiers
        /// through ParseIntegerValue; whether a missing element gives null or a default depends on
        /// those helpers.
        /// </summary>
        private IProjectNetwork ParseNetwork(XElement? network)
        {
            return network is null ? null : new Configuration.ProjectNetwork
            {
                VentilationPlate = this.ParseBoolValue(network.Element(InformationNode.VentilationPlate)),
                BlankingPanels = this.ParseBoolValue(network.Element(InformationNode.BlankingPanels)),
                Measurement = this.ParseBoolValue(network.Element(InformationNode.Measurement)),
                SocketStripQuantity = this.ParseIntegerValue(network.Element(InformationNode.SocketStripQuantity)),
                ComponentShelfFixedQuantity =
                    this.ParseIntegerValue(network.Element(InformationNode.ComponentShelfFixedQuantity)),
                ComponentShelfSlidingQuantity =
                    this.ParseIntegerValue(network.Element(InformationNode.ComponentShelfSlidingQuantity)),
                PortAssignment =
                    this.ParseIntegerValue(network.Element(InformationNode.PortAssignment)),
                ConnectionTechnologyId =
                    this.ParseIntegerValue(network.Element(InformationNode.ConnectionTechnologyId)),
                OpticalFibreConnectionId =
                    this.ParseIntegerValue(network.Element(InformationNode.OpticalFibreConnectionId)),
                PatchCableDeviceId =
                    this.ParseIntegerValue(network.Element(InformationNode.PatchCableDeviceId)),
                PatchCableRackId =
                    this.ParseIntegerValue(network.Element(InformationNode.PatchCableRackId)),
                RackVariantId = this.ParseIntegerValue(network.Element(InformationNode.RackVariantId)),
                PhonePanelId = this.ParseIntegerValue(network.Element(InformationNode.PhonePanelId)),
                UpsId = this.ParseIntegerValue(network.Element(InformationNode.UpsId))
            };
        }

        /// <summary>
        /// The four door bells are separate string properties read from fixed element names, so a
        /// fifth bell element in the XML is not picked up.
        /// </summary>
        private IProjectDoorCommunication ParseDoorCommunication(XElement? doorCommunication)
        {
            return doorCommunication is null ? null : new Configuration.ProjectDoorCommunication
            {
                MobileAppControl = this.ParseBoolValue(doorCommunication.Element(InformationNode.MobileAppControl)),
                PreliminaryNotes = this.ParseBoolValue(doorCommunication.Element(InformationNode.PreliminaryNotes)),
                NewDoorBellperFloor =
                    this.ParseBoolValue(doorCommunication.Element(InformationNode.NewDoorBellperFloor)),
                DoorBellsInSameNetwork =
                    this.ParseBoolValue(doorCommunication.Element(InformationNode.DoorBellsInSameNetwork)),
                DoorBell1 = this.ParseStringValue(doorCommunication.Element(InformationNode.DoorBell1)),
                DoorBell2 = this.ParseStringValue(doorCommunication.Element(InformationNode.DoorBell2)),
                DoorBell3 = this.ParseStringValue(doorCommunication.Element(InformationNode.DoorBell3)),
                DoorBell4 = this.ParseStringValue(doorCommunication.Element(InformationNode.DoorBell4)),
                CableLayingId = this.ParseIntegerValue(doorCommunication.Element(InformationNode.CableLayingId))
            };
        }

        /// <summary>
        /// Deferred iterator over direct "floor" children; the rooms of each floor are themselves
        /// deferred, so a floor's rooms are read only when its Rooms sequence is enumerated.
        /// </summary>
        private IEnumerable<IFloor> ParseFloors(XElement? floors)
        {
            foreach (var floor in floors?.Elements(ObjectNode.Floor) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseFloor(floor);
            }
        }

        /// <summary>
        /// Level and DistributionBox are read as integers; Rooms is another deferred sequence that
        /// stays empty when the "rooms" element is missing.
        /// </summary>
        private IFloor ParseFloor(XElement? floor)
        {
            return floor is null ? null : new Configuration.Floor
            {
                Id = this.ParseIntegerValue(floor.Element(InformationNode.Id)),
                Name = this.ParseStringValue(floor.Element(InformationNode.Name)),
                Description = this.ParseStringValue(floor.Element(InformationNode.Description)),
                Level = this.ParseIntegerValue(floor.Element(InformationNode.Level)),
                DistributionBox =
                    this.ParseIntegerValue(floor.Element(InformationNode.DistributionBox)),
                Rooms = this.ParseRooms(floor.Element(ObjectNode.Rooms))
            };
        }

        /// <summary>
        /// Yields rooms in document order from the direct "room" children of the rooms element.
        /// </summary>
        private IEnumerable<IRoom> ParseRooms(XElement? rooms)
        {
            foreach (var room in rooms?.Elements(ObjectNode.Room) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseRoom(room);
            }
        }

        /// <summary>
        /// The dimensions are parsed as doubles, Switch as a single nested object, and Functions
        /// and Locations as deferred sequences, so a room can have a null switch but never null
        /// function or location collections.
        /// </summary>
        private IRoom ParseRoom(XElement? room)
        {
            return room is null ? null : new Configuration.Room
            {
                Id = this.ParseIntegerValue(room.Element(InformationNode.Id)),
                Name = this.ParseStringValue(room.Element(InformationNode.Name)),
                Description = this.ParseStringValue(room.Element(InformationNode.Description)),
                TypeId = this.ParseIntegerValue(room.Element(InformationNode.TypeId)),
                Width = this.ParseDoubleValue(room.Element(InformationNode.Width)),
                Height = this.ParseDoubleValue(room.Element(InformationNode.Height)),
                Length = this.ParseDoubleValue(room.Element(InformationNode.Length)),
                StarCategoryId = this.ParseIntegerValue(room.Element(InformationNode.StarCategoryId)),
                Switch = this.ParseSwitch(room.Element(ObjectNode.Switch)),
                Functions = this.ParseFunctions(room.Element(ObjectNode.Functions)),
                Locations = this.ParseLocations(room.Element(ObjectNode.Locations))
            };
        }

        /// <summary>
        /// The parameter is called roomSwitch because switch is a C# keyword. The element read is
        /// the room's "switch" child.
        /// </summary>
        private IRoomSwitch ParseSwitch(XElement? roomSwitch)
        {
            return roomSwitch is null ? null : new Configuration.RoomSwitch
            {
                Id = this.ParseIntegerValue(roomSwitch.Element(InformationNode.Id)),
                ManufacturerId =
                    this.ParseIntegerValue(roomSwitch.Element(InformationNode.ManufacturerId)),
                FrameColorId =
                    this.ParseIntegerValue(roomSwitch.Element(InformationNode.FrameColorId)),
                ColorId = this.ParseIntegerValue(roomSwitch.Element(InformationNode.ColorId))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "function" children of the functions element.
        /// </summary>
        private IEnumerable<IFunction> ParseFunctions(XElement? functions)
        {
            foreach (var function in functions?.Elements(ObjectNode.Function) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseFunction(function);
            }
        }

        /// <summary>
        /// SystemId goes through ParseSystemIdEnum, so it is null both when the element is missing
        /// and when its number matches no SystemIdEnum member. GroupAddresses uses the same reader
        /// as scenes.
        /// </summary>
        private IFunction ParseFunction(XElement? function)
        {
            return function is null ? null : new Configuration.Function
            {
                Id = this.ParseIntegerValue(function.Element(InformationNode.Id)),
                TypeId = this.ParseIntegerValue(function.Element(InformationNode.TypeId)),
                SystemId = this.ParseSystemIdEnum(function.Element(InformationNode.SystemId)),
                Name = this.ParseStringValue(function.Element(InformationNode.Name)),
                Group = this.ParseStringValue(function.Element(InformationNode.Group)),
                MembersQuantity = this.ParseIntegerValue(function.Element(InformationNode.MembersQuantity)),
                UsageDoorBell = this.ParseIntegerValue(function.Element(InformationNode.UsageDoorBell)),
                FunctionForId = this.ParseIntegerValue(function.Element(InformationNode.FunctionForId)),
                ProductSetId = this.ParseIntegerValue(function.Element(InformationNode.ProductSetId)),
                GroupAddresses = this.ParseGroupAddresses(function.Element(ObjectNode.GroupAdresses))
            };
        }

        /// <summary>
        /// Shared by functions and scenes. The container and item element names come from
        /// ObjectNode.GroupAdresses and ObjectNode.GroupAdress, which hold "group_addresses" and
        /// "group_address".
        /// </summary>
        private IEnumerable<IGroupAddress> ParseGroupAddresses(XElement? groupAddresses)
        {
            foreach (var groupAddress in groupAddresses?.Elements(ObjectNode.GroupAdress) ??
                                         Enumerable.Empty<XElement>())
            {
                yield return this.ParseGroupAddress(groupAddress);
            }
        }

        /// <summary>
        /// All five fields stay strings; an address or data point identifier is not split or
        /// validated here, so it keeps exactly the text found in the XML.
        /// </summary>
        private IGroupAddress ParseGroupAddress(XElement? groupAddress)
        {
            return groupAddress is null ? null : new Configuration.GroupAddress
            {
                Action = this.ParseStringValue(groupAddress.Element(InformationNode.Action)),
                Address = this.ParseStringValue(groupAddress.Element(InformationNode.Address)),
                AddressName = this.ParseStringValue(groupAddress.Element(InformationNode.AddressName)),
                DptId = this.ParseStringValue(groupAddress.Element(InformationNode.DptId)),
                DptName = this.ParseStringValue(groupAddress.Element(InformationNode.DptName))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "location" children of the locations element.
        /// </summary>
        private IEnumerable<IProjectLocation> ParseLocations(XElement? locations)
        {
            foreach (var location in locations?.Elements(ObjectNode.Location) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseLocation(location);
            }
        }

        /// <summary>
        /// ExtendedConfiguration and DaylightDependend go through ParseBoolValue. Devices stays
        /// deferred, so each device subtree is read only when a caller walks it.
        /// </summary>
        private IProjectLocation ParseLocation(XElement? location)
        {
            return location is null ? null : new Configuration.ProjectLocation
            {
                Id = this.ParseIntegerValue(location.Element(InformationNode.Id)),
                Name = this.ParseStringValue(location.Element(InformationNode.Name)),
                Description = this.ParseStringValue(location.Element(InformationNode.Description)),
                TypeId = this.ParseIntegerValue(location.Element(InformationNode.TypeId)),
                KindId = this.ParseIntegerValue(location.Element(InformationNode.KindId)),
                TouchpanelId = this.ParseIntegerValue(location.Element(InformationNode.TouchpanelId)),
                CeilingTypeId = this.ParseIntegerValue(location.Element(InformationNode.CeilingTypeId)),
                ExtendedConfiguration =
                    this.ParseBoolValue(location.Element(InformationNode.ExtendedConfiguration)),
                DaylightDependend = this.ParseBoolValue(location.Element(InformationNode.DaylightDependend)),
                Devices = this.ParseDevices(location.Element(ObjectNode.Devices))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "device" children of a location's devices element.
        /// </summary>
        private IEnumerable<IDevice> ParseDevices(XElement? devices)
        {
            foreach (var device in devices?.Elements(ObjectNode.Device) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseDevice(device);
            }
        }

        /// <summary>
        /// Display here is a string read from the device's own "display" child, unlike the boolean
        /// Display inside the lighting settings. Installation and Settings are single objects that
        /// can be null, while Rockers is a deferred sequence.
        /// </summary>
        private IDevice ParseDevice(XElement? device)
        {
            return device is null ? null : new Configuration.Device
            {
                Id = this.ParseIntegerValue(device.Element(InformationNode.Id)),
                TypeId = this.ParseIntegerValue(device.Element(InformationNode.TypeId)),
                Description = this.ParseStringValue(device.Element(InformationNode.Description)),
                DefaultPriorityId =
                    this.ParseIntegerValue(device.Element(InformationNode.DefaultPriorityId)),
                FrameGroup = this.ParseStringValue(device.Element(InformationNode.FrameGroup)),
                Display = this.ParseStringValue(device.Element(InformationNode.Display)),
                Installation = this.ParseInstallation(device.Element(ObjectNode.Installation)),
                Settings = this.ParseSettings(device.Element(ObjectNode.Settings)),
                Rockers = this.ParseRockers(device.Element(ObjectNode.Rockers))
            };
        }

        /// <summary>
        /// Height is a double here, whereas the product set heights are read as integers; Position
        /// stays text.
        /// </summary>
        private IDeviceInstallation ParseInstallation(XElement? installation)
        {
            return installation is null ? null : new Configuration.DeviceInstallation
            {
                Height = this.ParseDoubleValue(installation.Element(InformationNode.Height)),
                Position = this.ParseStringValue(installation.Element(InformationNode.Position))
            };
        }

        /// <summary>
        /// KeyAssignment is a boolean, and Lighting and Temperature are nested objects that become
        /// null when their elements are missing.
        /// </summary>
        private IDeviceSettings ParseSettings(XElement? settings)
        {
            return settings is null ? null : new Configuration.DeviceSettings
            {
                KeyAssignment = this.ParseBoolValue(settings.Element(InformationNode.KeyAssignment)),
                Lighting = this.ParseLighting(settings.Element(ObjectNode.Lighting)),
                Temperature = this.ParseTemperature(settings.Element(ObjectNode.Temperature))
            };
        }

        /// <summary>
        /// The "display" name is shared with the device level, but Element looks only at direct
        /// children, so this boolean comes from the lighting element alone.
        /// </summary>
        private ISettingLighting ParseLighting(XElement? lighting)
        {
            return lighting is null ? null : new Configuration.SettingLighting
            {
                Keyboard = this.ParseBoolValue(lighting.Element(InformationNode.Keyboard)),
                Display = this.ParseBoolValue(lighting.Element(InformationNode.Display)),
                UsageLed = this.ParseBoolValue(lighting.Element(InformationNode.UsageLed))
            };
        }

        /// <summary>
        /// Two boolean settings, lowering and comfort, read from direct children of the temperature
        /// element.
        /// </summary>
        private ISettingTemperature ParseTemperature(XElement? temperature)
        {
            return temperature is null ? null : new Configuration.SettingTemperature
            {
                Lowering = this.ParseBoolValue(temperature.Element(InformationNode.Lowering)),
                Comfort = this.ParseBoolValue(temperature.Element(InformationNode.Comfort))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "rocker" children of the rockers element.
        /// </summary>
        private IEnumerable<IRocker> ParseRockers(XElement? rockers)
        {
            foreach (var rocker in rockers?.Elements(ObjectNode.Rocker) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseRocker(rocker);
            }
        }

        /// <summary>
        /// Buttons stays deferred like the other collections; Number is read as an integer and not
        /// checked against the other rockers.
        /// </summary>
        private IRocker ParseRocker(XElement? rocker)
        {
            return rocker is null ? null : new Configuration.Rocker
            {
                Id = this.ParseIntegerValue(rocker.Element(InformationNode.Id)),
                Number = this.ParseIntegerValue(rocker.Element(InformationNode.Number)),
                Buttons = this.ParseButtons(rocker.Element(ObjectNode.Buttons))
            };
        }

        /// <summary>
        /// Yields buttons in document order from the direct "button" children of the buttons
        /// element.
        /// </summary>
        private IEnumerable<IButton> ParseButtons(XElement? buttons)
        {
            foreach (var button in buttons?.Elements(ObjectNode.Button) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseButton(button);
            }
        }

        /// <summary>
        /// Element lookups are case-sensitive, and InformationNode.Label holds "Label" with a
        /// capital L. A "label" element therefore does not fill Label. The reference and action
        /// fields are all read as integers.
        /// </summary>
        private IButton ParseButton(XElement? button)
        {
            return button is null ? null : new Configuration.Button
            {
                Id = this.ParseIntegerValue(button.Element(InformationNode.Id)),
                Number = this.ParseIntegerValue(button.Element(InformationNode.Number)),
                Label = this.ParseStringValue(button.Element(InformationNode.Label)),
                SceneId = this.ParseIntegerValue(button.Element(InformationNode.SceneId)),
                FunctionId = this.ParseIntegerValue(button.Element(InformationNode.FunctionId)),
                PresetId = this.ParseIntegerValue(button.Element(InformationNode.PresetId)),
                ActionTypeId = this.ParseIntegerValue(button.Element(InformationNode.ActionTypeId)),
                ActionTypeValueId =
                    this.ParseIntegerValue(button.Element(InformationNode.ActionTypeValueId)),
                UserValue = this.ParseStringValue(button.Element(InformationNode.UserValue))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "product_set" children of the product_sets element.
        /// </summary>
        private IEnumerable<IProductSet> ParseProductSets(XElement? productSets)
        {
            foreach (var productSet in productSets?.Elements(ObjectNode.ProductSet) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseProductSet(productSet);
            }
        }

        /// <summary>
        /// FrameHeight and InstallationHeight are read as integers here, unlike the double Height
        /// in a device installation.
        /// </summary>
        private IProductSet ParseProductSet(XElement? productSet)
        {
            return productSet is null ? null : new Configuration.ProductSet
            {
                Id = this.ParseIntegerValue(productSet.Element(InformationNode.Id)),
                Name = this.ParseStringValue(productSet.Element(InformationNode.Name)),
                FrameHeight =
                    this.ParseIntegerValue(productSet.Element(InformationNode.FrameHeight)),
                InstallationHeight =
                    this.ParseIntegerValue(productSet.Element(InformationNode.InstallationHeight)),
                Products = this.ParseProducts(productSet.Element(ObjectNode.Products))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "product" children of the products element.
        /// </summary>
        private IEnumerable<IProduct> ParseProducts(XElement? products)
        {
            foreach (var product in products?.Elements(ObjectNode.Product) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseProduct(product);
            }
        }

        /// <summary>
        /// ManufacturerId is read from the "manufacturer" element, not from "manufacturer_id".
        /// Prices, times and material costs go through ParseDoubleValue, while ModuleWidth and
        /// PackagingUnits stay text.
        /// </summary>
        private IProduct ParseProduct(XElement? productSet)
        {
            return productSet is null ? null : new Configuration.Product
            {
                Id = this.ParseIntegerValue(productSet.Element(InformationNode.Id)),
                Name = this.ParseStringValue(productSet.Element(InformationNode.Name)),
                Quantity = this.ParseIntegerValue(productSet.Element(InformationNode.Quantity)),
                ManufacturerId =
                    this.ParseIntegerValue(productSet.Element(InformationNode.Manufacturer)),
                PartnerArticle =
                    this.ParseStringValue(productSet.Element(InformationNode.PartnerArticle)),
                OrderNumber = this.ParseStringValue(productSet.Element(InformationNode.OrderNumber)),
                ArticleNumber =
                    this.ParseStringValue(productSet.Element(InformationNode.ArticleNumber)),
                Ean = this.ParseStringValue(productSet.Element(InformationNode.Ean)),
                GrossPrice = this.ParseDoubleValue(productSet.Element(InformationNode.GrossPrice)),
                Link = this.ParseStringValue(productSet.Element(InformationNode.Link)),
                PackagingUnits =
                    this.ParseStringValue(productSet.Element(InformationNode.PackagingUnits)),
                ModuleWidth = this.ParseStringValue(productSet.Element(InformationNode.ModuleWidth)),
                InstallationTime =
                    this.ParseDoubleValue(productSet.Element(InformationNode.InstallationTime)),
                ProgrammingTime =
                    this.ParseDoubleValue(productSet.Element(InformationNode.ProgrammingTime)),
                ConnectionTime =
                    this.ParseDoubleValue(productSet.Element(InformationNode.ConnectionTime)),
                WiringSystemTime =
                    this.ParseDoubleValue(productSet.Element(InformationNode.WiringSystemTime)),
                ConnectionMaterialCosts = this.ParseDoubleValue(
                    productSet.Element(InformationNode.ConnectionMaterialCosts)),
                WiringSystemMaterialCosts = this.ParseDoubleValue(
                    productSet.Element(InformationNode.WiringSystemMaterialCosts))
            };
        }

        /// <summary>
        /// Deferred iterator over the direct "scene" children of the scenes element.
        /// </summary>
        private IEnumerable<IScene> ParseScenes(XElement? scenes)
        {
            foreach (var scene in scenes?.Elements(ObjectNode.Scene) ?? Enumerable.Empty<XElement>())
            {
                yield return this.ParseScene(scene);
            }
        }

        /// <summary>
        /// Uses the same group address reader as functions, so both kinds of element expect the
        /// same "group_addresses" layout below them.
        /// </summary>
        private IScene ParseScene(XElement? scene)
        {
            return scene is null ? null : new Configuration.Scene
            {
                Id = this.ParseIntegerValue(scene.Element(InformationNode.Id)),
                Name = this.ParseStringValue(scene.Element(InformationNode.Name)),
                Description = this.ParseStringValue(scene.Element(InformationNode.Description)),
                TypeId = this.ParseIntegerValue(scene.Element(InformationNode.TypeId)),
                GroupAddresses = this.ParseGroupAddresses(scene.Element(ObjectNode.GroupAdresses))
            };
        }

        /// <summary>
        /// Maps exact, case-sensitive text to the enum. For example "True" gives True and "Auto"
        /// gives Auto, but "true" or "1" falls to defaultValue, which is Auto unless a caller
        /// passes something else. A null string matches no constant pattern and also gets
        /// defaultValue.
        /// </summary>
        private AutoBoolEnum ParseAutoBoolEnum(XElement? element,
            AutoBoolEnum defaultValue = AutoBoolEnum.Auto)
        {
            string value = this.ParseStringValue(element);

            // The switch expression has a discard arm, so this method never throws on unexpected
            // text, unlike a call to Enum.Parse.
            return value switch
            {
                "True" => AutoBoolEnum.True,
                "False" => AutoBoolEnum.False,
                "Auto" => AutoBoolEnum.Auto,
                _ => defaultValue
            };
        }

        /// <summary>
        /// Accepts only integers that equal a defined SystemIdEnum member. A missing element and an
        /// undefined number both give null instead of an out-of-range enum value, which a plain
        /// cast would produce.
        /// </summary>
        private SystemIdEnum? ParseSystemIdEnum(XElement? element)
        {
            var casted = this.ParseIntegerValue(element);

            // ParseIntegerValue returns a nullable int, so null here covers whatever cases that
            // helper reports as having no value.
            if (casted == null) return null;

            // Compares against the integer values of the defined members. For example, a number
            // one higher than the largest member fails here and returns null.
            if (!TerminalSystemTypes.Select(s => (int)s).Contains(casted.Value))
            {
                return null;
            }

            // Runs only after Contains has confirmed a match, so Single finds the member whose
            // value equals the number read; the lifted comparison works because casted is known to
            // be non-null here.
            var systemIdEnum = TerminalSystemTypes.Single(type => (int)type == casted);

            return systemIdEnum;
        }

        /// <summary>
        /// Built once when the type is initialised from all values of SystemIdEnum, and used
        /// read-only by ParseSystemIdEnum for both the membership check and the lookup.
        /// </summary>
        private static readonly SystemIdEnum[] TerminalSystemTypes =
            Enum.GetValues(typeof(SystemIdEnum)).OfType<SystemIdEnum>().ToArray();

        /// <summary>
        /// Constant names of container and object elements, grouped in a struct that is never
        /// instantiated and serves only to scope the constants.
        /// </summary>
        private struct ObjectNode
        {
            public const string Header = "header";
            public const string File = "file";
            public const string Terminal = "terminal";

            public const string Projects = "projects";
            public const string Project = "project";

            public const string Manufacturers = "manufacturers";
            public const string Manufacturer = "manufacturer";

            public const string Options = "options";
            public const string Option = "option";

            public const string Calculation = "calculation";
            public const string Factors = "factors";
            public const string HourlyRates = "hourly_rates";
            /// <summary>
            /// The model calls these extra rates, but the XML element is "extra_charges".
            /// </summary>
            public const string ExtraRates = "extra_charges";

            public const string SwitchRange = "switch_range";

            public const string Customer = "customer";

            public const string Network = "network";

            public const string DoorCommunication = "door_communication";

            public const string Floors = "floors";
            public const string Floor = "floor";

            public const string Rooms = "rooms";
            public const string Room = "room";
            public const string Switch = "switch";

            public const string Functions = "functions";
            public const string Function = "function";

            /// <summary>
            /// Both this container name and the item name below are read by ParseGroupAddresses for
            /// functions and scenes alike.
            /// </summary>
            public const string GroupAdresses = "group_addresses";
            public const string GroupAdress = "group_address";

            public const string Locations = "locations";
            public const string Location = "location";

            public const string Devices = "devices";
            public const string Device = "device";
            /// <summary>
            /// Same text as InformationNode.Installation; which constant applies depends on the
            /// parent element, not on the string itself.
            /// </summary>
            public const string Installation = "installation";
            public const string Settings = "settings";
            public const string Lighting = "lighting";
            public const string Temperature = "temperature";

            public const string Rockers = "rockers";
            public const string Rocker = "rocker";
            public const string Buttons = "buttons";
            public const string Button = "button";

            public const string ProductSets = "product_sets";
            public const string ProductSet = "product_set";

            public const string Products = "products";
            public const string Product = "product";

            public const string Scenes = "scenes";
            public const string Scene = "scene";
        }

        /// <summary>
        /// Constant names of leaf elements whose text is converted to scalar values; a name shared
        /// with ObjectNode is told apart only by the parent element it is looked up under.
        /// </summary>
        private struct InformationNode
        {
            public const string Version = "version";
            public const string Created = "created";
            public const string Hash = "hash";

            public const string Instance = "instance";

            public const string Id = "id";
            public const string Name = "name";
            public const string Description = "description";
            public const string Changed = "changed";
            public const string TypeId = "type_id";
            public const string SystemId = "system_id";
            public const string Number = "number";

            public const string Value = "value";
            public const string Group = "group";

            public const string PlanningBasisId = "planning_basis_id";
            public const string PlanningTypeId = "planning_type_id";
            public const string PlanningBasisLight = "planning_basis_light";
            public const string PlanningBasisShadow = "planning_basis_shadow";
            public const string PlanningBasisClimate = "planning_basis_climate";
            public const string Installation = "installation";
            public const string Programming = "programming";
            public const string WiringSystem = "wiring_system";
            public const string BasicCosts = "basic_costs";
            public const string Article = "article";
            public const string ArticleRittal = "article_rittal";

            public const string ColorId = "color_id";
            public const string FrameColorId = "frame_color_id";

            public const string Contact = "contact";
            public const string Street = "street";
            public const string ZipCode = "zip_code";
            public const string City = "city";
            public const string Email = "email";
            public const string Clerk = "clerk";
            public const string InstallationContact = "installation_contact";
            /// <summary>
            /// Read under the customer element as a plain string, while ObjectNode.Location holds
            /// the same text for the location objects under a room.
            /// </summary>
            public const string Location = "location";

            public const string VentilationPlate = "ventilation_plate";
            public const string BlankingPanels = "blanking_panels";
            public const string Measurement = "measurement";
            public const string SocketStripQuantity = "socket_strip_quantity";
            public const string ComponentShelfFixedQuantity = "component_shelf_fixed_quantity";
            public const string ComponentShelfSlidingQuantity = "component_shelf_sliding_quantity";
            public const string PortAssignment = "port_assignment";
            public const string ConnectionTechnologyId = "connection_technology_id";
            public const string OpticalFibreConnectionId = "optical_fibre_connection_id";
            public const string PatchCableDeviceId = "patch_cable_device_id";
            public const string PatchCableRackId = "patch_cable_rack_id";
            public const string RackVariantId = "rack_variant_id";
            public const string PhonePanelId = "phone_panel_id";
            public const string UpsId = "ups_id";

            public const string MobileAppControl = "mobile_app_control";
            public const string PreliminaryNotes = "preliminary_notes";
            public const string NewDoorBellperFloor = "new_door_bell_per_floor";
            public const string DoorBellsInSameNetwork = "door_bells_in_same_network";

            public const string DoorBell1 = "door_bell_1";
            public const string DoorBell2 = "door_bell_2";
            public const string DoorBell3 = "door_bell_3";
            public const string DoorBell4 = "door_bell_4";
            public const string CableLayingId = "cable_laying_id";

            public const string DistributionBox = "distribution_box";
            public const string Level = "level";

            public const string Width = "width";
            public const string Height = "height";
            public const string Length = "length";
            public const string StarCategoryId = "star_category_id";

            public const string ManufacturerId = "manufacturer_id";

            public const string MembersQuantity = "members_quantity";
            public const string UsageDoorBell = "usage_door_bell";
            public const string FunctionForId = "function_for_id";
            public const string ProductSetId = "product_set_id";

            public const string Action = "action";
            public const string Address = "address";
            public const string AddressName = "address_name";
            public const string DptId = "dpt_id";
            public const string DptName = "dpt_name";

            public const string KindId = "kind_id";
            public const string TouchpanelId = "touchpanel_id";
            public const string CeilingTypeId = "ceiling_type_id";
            public const string ExtendedConfiguration = "extended_configuration";
            public const string DaylightDependend = "daylight_dependend";

            public const string DefaultPriorityId = "default_priority_id";
            public const string FrameGroup = "frame_group";
            public const string Display = "display";
            public const string Position = "position";
            public const string KeyAssignment = "key_assignment";
            public const string Keyboard = "keyboard";
            public const string UsageLed = "usage_led";
            public const string Lowering = "lowering";
            public const string Comfort = "comfort";

            /// <summary>
            /// The only element name here with an upper-case letter; lookups must match it exactly.
            /// </summary>
            public const string Label = "Label";
            public const string SceneId = "scene_id";
            public const string FunctionId = "function_id";
            public const string PresetId = "preset_id";
            public const string ActionTypeId = "action_type_id";
            public const string ActionTypeValueId = "action_type_value_id";
            public const string UserValue = "user_value";

            public const string FrameHeight = "frame_height";
            public const string InstallationHeight = "installation_height";

            public const string Quantity = "quantity";
            /// <summary>
            /// Read into Product.ManufacturerId, whereas the room switch uses the separate
            /// "manufacturer_id" name.
            /// </summary>
            public const string Manufacturer = "manufacturer";
            public const string PartnerArticle = "partner_article";
            public const string OrderNumber = "order_number";
            public const string ArticleNumber = "article_number";
            public const string Ean = "ean";
            public const string GrossPrice = "gross_price";
            public const string Link = "link";
            public const string PackagingUnits = "packaging_units";
            public const string ModuleWidth = "module_width";
            public const string InstallationTime = "installation_time";
            public const string ProgrammingTime = "programming_time";
            public const string ConnectionTime = "connection_time";
            public const string ConnectionMaterialCosts = "connection_material_costs";
            public const string WiringSystemTime = "wiring_system_time";
            /// <summary>
            /// The last of the product cost names; each of these product fields is parsed as a
            /// double by ParseProduct.
            /// </summary>
            public const string WiringSystemMaterialCosts = "wiring_system_material_costs";
        }
    }
}
