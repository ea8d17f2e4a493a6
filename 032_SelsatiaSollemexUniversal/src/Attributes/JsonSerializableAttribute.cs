using System;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// Marks a model property whose value is persisted with the model's JSON-stored properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JsonSerializableAttribute : Attribute
    {
    }
}
