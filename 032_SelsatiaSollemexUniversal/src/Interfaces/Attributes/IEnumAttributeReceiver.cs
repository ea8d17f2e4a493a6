using System;
using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Universal.Interfaces.Attributes
{
    /// <summary>
    /// Translates enum values to the texts of their description attributes and back, implemented
    /// by EnumAttributeReceiver.
    /// </summary>
    public interface IEnumAttributeReceiver
    {
        string ReceiveAttributeValue<T>(Enum value) where T : IDescriptionAttribute;

        IEnumerable<string> ReceiveAttributesValues<T>(IEnumerable values) where T : IDescriptionAttribute;

        object ReceiveEnumerationValue<T>(string description, Type targetType) where T : IDescriptionAttribute;

        IEnumerable<object> ReceiveEnumerationsValues<T>(IEnumerable descriptions, Type targetType) where T : IDescriptionAttribute;
    }
}
