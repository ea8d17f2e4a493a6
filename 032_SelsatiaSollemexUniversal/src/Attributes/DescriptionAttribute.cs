using System;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// A fixed, not translated text for an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DescriptionAttribute : Attribute, IDescriptionAttribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
