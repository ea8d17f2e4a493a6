/*
 * Defines the component-level variants of package models: order details with numbered variations,
 * channel and channel-reference models with a configuration time estimate, sub-components with a
 * count and type, and one subclass per parameter kind. Each parameter subclass forwards every
 * shared constructor argument to its package base model and keeps two values of its own: a
 * configuration time estimate and a configure-only-when-changed flag. Cloning follows one path
 * throughout. Clone calls a copy constructor, which hands the inherited state to the base copy
 * constructor and then copies the two extra values. No static state exists here, so instances
 * share nothing with each other.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    /// <summary>
    /// Component model that also serves as the container for the nested component types. It derives
    /// from PackageComponentModelBase, as does the nested PackageSubComponentModel, so both share
    /// that base's members.
    /// </summary>
    public class PackageComponentModel : PackageComponentModelBase, IPackageComponentModel
    {
        /// <summary>
        /// Order data for a component, holding a number, a description and its variations. It has
        /// no constructor and every setter is internal, so only code within this assembly can fill
        /// it, and every property starts null.
        /// </summary>
        public class OrderInfo : IPackageComponentOrder
        {
            /// <summary>
            /// Number and Description are stored as given without any checks, and both stay null
            /// until they are set.
            /// </summary>
            public String Number { get; internal set; }
            public String Description { get; internal set; }
            /// <summary>
            /// Variations is null until assigned, so a reader sees two different states: null for
            /// an unset list, and an empty sequence for an order with no variations.
            /// </summary>
            public IEnumerable<IPackageComponentOrderVariation> Variations { get; internal set; }

            /// <summary>
            /// One variation of an order, identified by Index alongside its own number and
            /// description. Index defaults to 0 when it is never set, so an unset variation cannot
            /// be told apart from one at index 0 by this value alone.
            /// </summary>
            public class Variation : IPackageComponentOrderVariation
            {
                public Int32 Index { get; internal set; }
                public String Number { get; internal set; }
                public String Description { get; internal set; }
            };
        };

        /// <summary>
        /// Package channel extended with a dependency parameter and condition, a configuration time
        /// estimate and a slot identifier. All four can be assigned only within this assembly.
        /// </summary>
        public class ComponentChannel : PackageChannelModel, IPackageComponentChannel
        {
            /// <summary>
            /// Both dependency strings are plain values here and are not checked against each
            /// other. They stay null when never assigned.
            /// </summary>
            public string DependencyParameter { get; internal set; }
            public string DependencyCondition { get; internal set; }
            /// <summary>
            /// TimeSpan is a value type, so an unset estimate reads as TimeSpan.Zero rather than
            /// null.
            /// </summary>
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public string SlotId { get; internal set; }
        };

        /// <summary>
        /// Channel reference that carries only a configuration estimate on top of its package base.
        /// Unlike ComponentChannel, it has no dependency or slot values.
        /// </summary>
        public class ComponentChannelRef : PackageChannelRefModel, IPackageComponentChannelRef
        {
            /// <summary>
            /// Defaults to TimeSpan.Zero when not set. The setter is internal, so only this
            /// assembly can assign it.
            /// </summary>
            public TimeSpan ConfigurationEstimate { get; internal set; }
        }

        /// <summary>
        /// Sub-component nested in the component model. It derives from the same
        /// PackageComponentModelBase as the outer class and adds a count and a type.
        /// </summary>
        public class PackageSubComponentModel : PackageComponentModelBase, IPackageSubComponentModel
        {
            /// <summary>
            /// Unlike the other properties in this file, Count and Type have public setters, so any
            /// caller can change them after construction. Count starts at 0 when never set.
            /// </summary>
            public Int32 Count { get; set; }
            /// <summary>
            /// If never set, Type holds the enum value 0, whether or not that value is a named
            /// member.
            /// </summary>
            public SubComponentType Type { get; set; }
        }

        /// <summary>
        /// Parameter group for a component. The same pattern repeats in every parameter model
        /// below: shared arguments go to the base, and the estimate and flag stay here.
        /// </summary>
        public class ParameterGroupModel : PackageParameterGroupModel, IPackageComponentParameterGroupModel
        {
            #region Properties.Public
            /// <summary>
            /// Per-parameter configuration time estimate, kept on this class because the base call
            /// does not receive it.
            /// </summary>
            public TimeSpan ConfigurationEstimate { get; internal set; }
            /// <summary>
            /// Assigned only by the constructors in this class, since the setter is internal and
            /// both constructors set it.
            /// </summary>
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Takes the base group's arguments plus configurationEstimate and
            /// configOnlyWhenChanged. These two sit between obvobexHint and copyToChannel in this
            /// list but are dropped from the base call. expanded is the group-specific value
            /// forwarded to the base.
            /// </summary>
            public ParameterGroupModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                       Boolean expanded, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                       Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                       IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                       IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, expanded, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                // The base constructor runs first, so every inherited value is already set here
                // and only the two component values remain. For example, configurationEstimate of
                // 2 seconds and configOnlyWhenChanged true end up as ConfigurationEstimate
                // 00:00:02 and ConfigOnlyWhenChanged true.
                this.ConfigurationEstimate = configurationEstimate;
                this.ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Copy constructor used by Clone. Because it is private, subclasses of this group
            /// model cannot call it. The cast passes origin as a PackageParameterGroupModel, so the
            /// base copy overload copies its own state.
            /// </summary>
            private ParameterGroupModel(ParameterGroupModel origin)
                    : base((PackageParameterGroupModel)origin)
            {
                // Both copied values are value types, so the clone's estimate and flag are
                // independent of the origin's. Reassigning one afterwards does not affect the
                // other.
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Returns a ParameterGroupModel built by the copy constructor, so callers holding the
            /// result as the base type still get the component values in the copy. The result must
            /// be cast back from Object to reach them.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterGroupModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Boolean parameter for a component. defaultValue is passed to the base as a string, and
        /// the estimate and flag are kept here as in the group model.
        /// </summary>
        public class ParameterBoolModel : PackageParameterBoolModel, IPackageComponentParameterBoolModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// defaultValue takes the slot that expanded holds in the group model. Apart from that,
            /// the argument order and the base call match the group constructor.
            /// </summary>
            public ParameterBoolModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                      String defaultValue, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                      Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                      IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                      IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, defaultValue, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                this.ConfigurationEstimate = configurationEstimate;
                this.ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private copy constructor reached only through Clone. The base copy constructor
            /// copies the inherited state before the two component values are taken from origin.
            /// </summary>
            private ParameterBoolModel(ParameterBoolModel origin)
                    : base((PackageParameterBoolModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Creates the copy through the copy constructor, so a clone of a clone still carries
            /// the same estimate and flag.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterBoolModel(this);
            }
            #endregion
        }
        /// <summary>
        /// String parameter for a component. Its constructor carries validityExpression, encoding
        /// and byteLength in addition to the shared arguments.
        /// </summary>
        public class ParameterStringModel : PackageParameterStringModel, IPackageComponentParameterStringModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// validityExpression, encoding and byteLength are inserted between obvobexHint and
            /// copyToChannel in the base call. The two component values are left out because the
            /// base does not take them.
            /// </summary>
            public ParameterStringModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                        String defaultValue, ObvobexHintEnum obvobexHint, String validityExpression, EncodingTypeEnum encoding, Int32 byteLength, TimeSpan configurationEstimate,
                                        Boolean configOnlyWhenChanged, Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                        IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                        IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, defaultValue, obvobexHint, validityExpression, encoding, byteLength,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                // Runs after the base has already received byteLength and encoding. For instance,
                // an estimate of 500 milliseconds is read back as 00:00:00.5000000.
                this.ConfigurationEstimate = configurationEstimate;
                this.ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private, like the group and bool copy constructors, so only this class can produce
            /// copies through it.
            /// </summary>
            private ParameterStringModel(ParameterStringModel origin)
                    : base((PackageParameterStringModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Returns Object because it overrides the base signature. Cast the result to
            /// ParameterStringModel to read ConfigurationEstimate on the copy.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterStringModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Header parameter for a component. Its type-specific argument is the separator flag,
        /// forwarded to the base in the position that expanded takes for groups.
        /// </summary>
        public class ParameterHeaderModel : PackageParameterHeaderModel, IPackageComponentParameterHeaderModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Same layout as the group constructor, with separator in place of expanded.
            /// configurationEstimate and configOnlyWhenChanged are again held back from the base
            /// call.
            /// </summary>
            public ParameterHeaderModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                        Boolean separator, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                        Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                        IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                        IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, separator, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                this.ConfigurationEstimate = configurationEstimate;
                this.ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Copies through the base header copy constructor first, then copies the two component
            /// values.
            /// </summary>
            private ParameterHeaderModel(ParameterHeaderModel origin)
                    : base((PackageParameterHeaderModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region Methods.Public
            /// <summary>
            /// Sits under a Methods region rather than an ICloneable region, but behaves like the
            /// other Clone overrides: each call creates one new instance from the copy constructor.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterHeaderModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Enumeration parameter for a component. The allowed values and the default value are
        /// passed to the base unchanged.
        /// </summary>
        public class ParameterEnumModel : PackageParameterEnumModel, IPackageComponentParameterEnumModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// values comes before defaultValue, and both go to the base. The estimate and flag
            /// that follow obvobexHint stay here.
            /// </summary>
            public ParameterEnumModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                      IEnumerable<String> values, String defaultValue, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                      Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                      IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                      IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, values, defaultValue, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Protected rather than private, so a subclass of ParameterEnumModel can build its own
            /// copy on top of this one and keep both component values.
            /// </summary>
            protected ParameterEnumModel(ParameterEnumModel origin)
                    : base((PackageParameterEnumModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Always creates a ParameterEnumModel. A subclass that does not override Clone
            /// therefore gets a copy of this type, not of its own.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterEnumModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Signed 32-bit integer parameter for a component. minimum, maximum, ranges, resolution
        /// and unit are forwarded to the base.
        /// </summary>
        public class ParameterIntegerModel : PackageParameterIntegerModel, IPackageComponentParameterIntegerModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// The base call passes minimum, maximum, ranges, resolution and unit between
            /// defaultValue and obvobexHint. configurationEstimate and configOnlyWhenChanged are taken
            /// from the argument list here and stored only in this class.
            /// </summary>
            public ParameterIntegerModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                         String defaultValue, Int32 minimum, Int32 maximum,
                                         IEnumerable<Tuple<Tuple<String, Int32>, Tuple<String, Int32>>> ranges, Int32 resolution, String unit, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                         Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                         IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                         IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, defaultValue, minimum, maximum, ranges, resolution, unit, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                // The numeric limits are not compared in this class. For example, minimum -10 and
                // maximum 10 reach the base exactly as given.
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Protected like the enum copy constructor, so derived integer models can reuse it for
            /// their own copies.
            /// </summary>
            protected ParameterIntegerModel(ParameterIntegerModel origin)
                    : base((PackageParameterIntegerModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Each call yields a new instance whose estimate and flag match this one's at the time
            /// of the call.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterIntegerModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Unsigned integer parameter for a component. minimum, maximum, resolution and the range
        /// numbers are UInt32, so negative limits cannot be expressed here.
        /// </summary>
        public class ParameterUIntegerModel : PackageParameterUIntegerModel, IPackageComponentParameterUIntegerModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Argument order matches the signed integer constructor. Each range entry pairs two
            /// tuples of a string and a UInt32, and the sequence is passed to the base as given.
            /// </summary>
            public ParameterUIntegerModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                          String defaultValue, UInt32 minimum, UInt32 maximum,
                                          IEnumerable<Tuple<Tuple<String, UInt32>, Tuple<String, UInt32>>> ranges, UInt32 resolution, String unit, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                          Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                          IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                          IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, defaultValue, minimum, maximum, ranges, resolution, unit, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Protected, so derived unsigned models can chain to it when cloning.
            /// </summary>
            protected ParameterUIntegerModel(ParameterUIntegerModel origin)
                    : base((PackageParameterUIntegerModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region Methods.Public
            /// <summary>
            /// Like the signed version, it builds the copy through the copy constructor, and the
            /// result is typed as Object.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterUIntegerModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Floating-point parameter for a component, using Double for limits, ranges and
        /// resolution.
        /// </summary>
        public class ParameterFloatModel : PackageParameterFloatModel, IPackageComponentParameterFloatModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Unlike the integer models, the float model also passes digits to the base, between
            /// unit and obvobexHint.
            /// </summary>
            public ParameterFloatModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                       String defaultValue, Double minimum, Double maximum,
                                       IEnumerable<Tuple<Tuple<String, Double>, Tuple<String, Double>>> ranges, Double resolution, String unit, Int32 digits, ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                       Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                       IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                       IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, defaultValue, minimum, maximum, ranges, resolution, unit, digits, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                // Set after the base has taken the numeric arguments, digits included. For
                // example, resolution 0.1 with digits 1 reaches the base unchanged, while the
                // estimate stays here.
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private, unlike the integer copy constructors, so only Clone in this class uses it.
            /// </summary>
            private ParameterFloatModel(ParameterFloatModel origin)
                    : base((PackageParameterFloatModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Returns a new ParameterFloatModel each time, so two clones of one model are distinct
            /// objects with equal component values.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterFloatModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Channel-selection parameter for a component. values, showDerived and the selection type
        /// are forwarded to the base.
        /// </summary>
        public class ParameterChannelModel : PackageParameterChannelModel, IPackageComponentParameterChannelModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// values, showDerived and parameterChannelSelectionType come before obvobexHint. As in
            /// every parameter model here, the estimate and flag that follow it are kept back from
            /// the base call.
            /// </summary>
            public ParameterChannelModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                       IEnumerable<string> values, Boolean showDerived,  ParameterChannelSelectionType parameterChannelSelectionType,
                                       ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                       Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                       IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                       IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, values, showDerived, parameterChannelSelectionType, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private copy constructor. The base copy runs first, then the estimate and flag are
            /// copied.
            /// </summary>
            private ParameterChannelModel(ParameterChannelModel origin)
                    : base((PackageParameterChannelModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Always returns a new object, so the caller never receives this instance itself.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterChannelModel(this);
            }
            #endregion
        }
        /// <summary>
        /// Channel-reference parameter for a component. Beyond the shared arguments, only a values
        /// list is passed to the base.
        /// </summary>
        public class ParameterChannelRefModel : PackageParameterChannelRefModel, IPackageComponentParameterChannelRefModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Has no selection type or showDerived argument, so its base call is shorter than the
            /// channel parameter's.
            /// </summary>
            public ParameterChannelRefModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                          IEnumerable<string> values,
                                          ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                          Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                          IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                          IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, values, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                this.ConfigurationEstimate = configurationEstimate;
                this.ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private, so copies of this model come only from Clone.
            /// </summary>
            private ParameterChannelRefModel(ParameterChannelRefModel origin)
                    : base((PackageParameterChannelRefModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Builds the copy through the private copy constructor above.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterChannelRefModel(this);
            }
            #endregion
        }

        /// <summary>
        /// Data point view parameter for a component. Its values are a sequence of dictionaries
        /// keyed by ParameterDatapointviewFilterValue.
        /// </summary>
        public class ParameterDatapointviewModel : PackageParameterDatapointviewModel, IPackageComponentParameterDatapointviewModel
        {
            #region Properties.Public
            public TimeSpan ConfigurationEstimate { get; internal set; }
            public Boolean ConfigOnlyWhenChanged { get; internal set; }
            #endregion

            #region Constructor/-r
            /// <summary>
            /// Each dictionary in values is forwarded to the base unchanged. Nothing here inspects
            /// the sequence, so an empty one is passed on as empty.
            /// </summary>
            public ParameterDatapointviewModel(String id, String key, String label, String index, Int32 count, IEnumerable<IPackageParameterDependency> dependencies,
                                         IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> values,
                                         ObvobexHintEnum obvobexHint, TimeSpan configurationEstimate, Boolean configOnlyWhenChanged,
                                         Boolean copyToChannel, Boolean persist, ParameterAdoptionType adoptable, Boolean usedInConfiguration,
                                         IEnumerable<XElement> gdsMetaInformation, String groupId, String helpText,
                                         IEnumerable<IPackageParameterChangeAttributes> changeAttributes, Boolean reference, String referenceSet, String referenceKey, ParameterReferenceType referenceType)
                    : base(id, key, label, index, count, dependencies, values, obvobexHint,
                            copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
            {
                // The estimate and flag are the only values set here. For example,
                // configOnlyWhenChanged false stays false on this instance and on every clone made
                // from it.
                ConfigurationEstimate = configurationEstimate;
                ConfigOnlyWhenChanged = configOnlyWhenChanged;
            }
            /// <summary>
            /// Private copy constructor, reached only through Clone below.
            /// </summary>
            private ParameterDatapointviewModel(ParameterDatapointviewModel origin)
                    : base((PackageParameterDatapointviewModel)origin)
            {
                this.ConfigurationEstimate = origin.ConfigurationEstimate;
                this.ConfigOnlyWhenChanged = origin.ConfigOnlyWhenChanged;
            }
            #endregion

            #region ICloneable members.Public
            /// <summary>
            /// Like the other overrides, returns a fresh ParameterDatapointviewModel built from
            /// this instance.
            /// </summary>
            public override Object Clone()
            {
                return new ParameterDatapointviewModel(this);
            }
            #endregion
        }
    }
}
