using System;
using Selsatia.Sollemex.Core.Contracts.SlotDefinition;

namespace Selsatia.Sollemex.ConfigurationService.Contracts.SlotDefinition
{
    /// <summary>
    /// Describes the slots a model class or property offers to the configuration service: the slot
    /// name or its prefix and suffix, the allowed slot type, the item list the slot takes its items
    /// from and the relation it is kept in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class HasSlotInformationAttribute : Attribute
    {
        public string Name { get; set; }

        public string NamePrefix { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public SlotType CorrespondingAllowedTypes { get; set; }

        public string ItemList { get; set; }

        public string RelationReference { get; set; }

        public bool RelationSync { get; set; }

        public bool DefinesHostSlots { get; set; }
    }
}
