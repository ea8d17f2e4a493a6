/*
 * Shared state of components and sub-components: string properties kept in the inherited Get/Set
 * property store, a fixed addressing prefix and group, a parameter list, optional slot
 * definitions, and parameter sets built when the entity is constructed. Subclasses choose which
 * qualified names take foreign URN associations.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    public class ComponentModelBase : EntityModelBase, IComponentModelBase
    {
        /// <summary>
        /// Created once per instance with no setter; callers fill it through Add.
        /// </summary>
        public IGenericParameterModelBaseList Parameters { get; } = new GenericParameterModelBaseList();
        public ISlotDefinitionsModel SlotDefinitions { get; set; }

        public ComponentModelBase(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator) : base(idObject)
        {
            // The creator runs at once, so the parameter sets exist before any object initializer
            // assigns properties; a null creator throws here.
            ParameterSetsModel = parameterSetsCreator.Invoke();
        }

        public string LogicalName
        {
            get => Get<string>(nameof(LogicalName)); 
            set => Set(value, nameof(LogicalName));
        }

        public string SmartIndex
        {
            get => Get<string>(nameof(SmartIndex));
            set => Set(value, nameof(SmartIndex));
        }

        public string TypeUrn
        {
            get => Get<string>(nameof(TypeUrn));
            set => Set(value, nameof(TypeUrn));
        }

        public string IconId
        {
            get => Get<string>(nameof(IconId));
            set => Set(value, nameof(IconId));
        }

        /// <summary>
        /// Unlike LogicalName, TypeUrn and the others, SystemType and FieldHandlerName are plain
        /// auto-properties that bypass the Get/Set store.
        /// </summary>
        public SystemTypeEnum SystemType { get; set; }

        public string FieldHandlerName { get; set; }
        
        public string InstallerNotes { get => Get<string>(nameof(InstallerNotes)); set => Set(value, nameof(InstallerNotes)); }

        public string AddressingSchemePrefix => "urn:gds:cmp";

        public virtual AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ComponentAndChannel;

        /// <summary>
        /// Protected setter, so only subclasses decide the names; ComponentModel sets it to
        /// Components alone.
        /// </summary>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; protected set; }
   
        public IParameterSetsModel ParameterSetsModel { get; set; }

        public void SetForeignUrn(string urn)
        {
        }

        /// <summary>
        /// Looks up the set by key and then the parameter by id; when the set lookup gives null,
        /// the result is null instead of an exception.
        /// </summary>
        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            return ParameterSetsModel[parameterSetKey]?[parameterId];
        }
    }
}
