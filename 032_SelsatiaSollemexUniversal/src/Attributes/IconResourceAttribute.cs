using System;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// Names the icon resource of an enum value, beside its LocalizableDescription.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IconResourceAttribute : Attribute
    {
        public IconResourceAttribute(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }
    }
}
