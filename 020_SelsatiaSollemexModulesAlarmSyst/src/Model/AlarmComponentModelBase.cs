namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Base of all wireless alarm device models. It holds naming, identity and visual state shared
    /// by every component type.
    /// </summary>
    public class AlarmComponentModelBase : EntityModelBase, IAlarmComponentModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmComponentModelBase"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The ID object.
        /// </param>
        public AlarmComponentModelBase(IIdObject idObject)
            : base(idObject)
        {
            // Components start enabled and visible. A visible but disabled component is not
            // clickable and is not handled as a container.
            this.Enabled = true;
            this.Visible = true;

            // The collection starts empty, never null, so callers can enumerate it without a null
            // check.
            this.ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        /// <summary>
        /// Gets or sets the smart index.
        /// </summary>
        public string SmartIndex
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// SystemType, TypeUrn, IconId, Enabled and Visible are plain auto properties, so unlike
        /// the properties using Get and Set they raise no change tracking.
        /// </summary>
        public SystemTypeEnum SystemType { get; set; }

        /// <summary>
        ///   Gets or sets the typifier.
        /// </summary>
        public string TypeUrn { get; set; }

        /// <summary>
        ///   Gets or sets the icon id.
        /// </summary>
        public string IconId { get; set; }

        /// <summary>
        /// The status of the component (hardware available)
        /// </summary>
        public string HardwareId
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the component is enabled or disabled.
        ///   A visible but disabled component is not clickable. a disabled component is not handled as container.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether the component is visibe or not.
        ///   An invisible but enabled component will be clickable a component a not shown in the visualization.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the logical name.
        /// </summary>
        /// <remarks>The logical name which is currently used to name a component in the configurator. This property complements or replaces (WIP) the "Name" property. </remarks>
        public string LogicalName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        ///   Gets the addressing scheme prefix of the component.
        /// </summary>
        public string AddressingSchemePrefix => "urn:gds:cmp";

        /// <summary>
        /// The id generation pre separator group.
        /// </summary>
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Second;

        /// <summary>
        /// Only the class itself can replace this collection, and SetForeignUrn leaves it
        /// unchanged.
        /// </summary>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; private set; }

        /// <inheritdoc />
        public void SetForeignUrn(string urn)
        {
        }
    }
}
