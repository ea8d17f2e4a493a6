using System;

namespace Selsatia.Sollemex.ConfigurationService.Contracts.SlotDefinition
{
    /// <summary>
    /// Names the model type that the items of a slot item list refer to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NavigationPropertyAttribute : Attribute
    {
        public Type TargetType { get; set; }

        public string ListItemReference { get; set; }
    }
}
