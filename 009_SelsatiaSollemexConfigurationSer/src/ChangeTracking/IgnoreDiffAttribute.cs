using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ChangeTracking
{
    /// <summary>
    /// Marks a model property that is left out when two states of a model are compared for
    /// changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoreDiffAttribute : Attribute
    {
    }
}
