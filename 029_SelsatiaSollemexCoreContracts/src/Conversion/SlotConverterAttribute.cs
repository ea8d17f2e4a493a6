using System;

namespace Selsatia.Sollemex.Core.Contracts.Conversion
{
    /// <summary>
    /// Names a converter for a slot property's value; several may be stacked on one property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SlotConverterAttribute : Attribute
    {
        public SlotConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
