using System;
using System.Collections.Generic;
using LogicModule.ObjectModel.TypeSystem;

namespace Sollemex.LogicModule.Editor.Utility
{
    /// <summary>
    /// Selects the most fitting template for a port type.
    /// First the name resolved dictionary is searched for the port type's name, walking the type hierarchy upwards.
    /// If there is no match, the type resolved dictionary is searched in the same way, ending with the default value.
    /// </summary>
    public class PortTypeSelectionAlgorithm<T>
        where T : class
    {
        /// <summary>
        /// Both dictionaries must be assigned before Select is called, because a lookup on a
        /// missing dictionary throws.
        /// </summary>
        public Dictionary<String, T> NamedDictionary { get; internal set; }

        public Dictionary<Type, T> TypedDictionary { get; internal set; }

        public T DefaultValue { get; set; }

        /// <summary>
        /// A null type yields null, not DefaultValue. A name match anywhere below ANY wins over a
        /// type match, even one on the type itself.
        /// </summary>
        public T Select(IPortType type)
        {
            if (type == null)
            {
                return null;
            }

            var result = SelectTemplateByName(type);
            if (result != null)
            {
                return result;
            }

            return SelectTemplateByType(type);
        }

        private T SelectTemplateByName(IPortType gdsType)
        {
            T result;
            if (NamedDictionary.TryGetValue(gdsType.Name, out result))
            {
                return result;
            }

            var baseType = gdsType.BaseType;

            // early out, as there is no known port type going up the type hierarchy
            if (baseType != null && baseType.Name != "ANY")
            {
                return SelectTemplateByName(baseType);
            }

            return null;
        }

        /// <summary>
        /// Keys are the runtime class of the port type object, not its name. DefaultValue is
        /// returned only after the root of the hierarchy is passed without a hit.
        /// </summary>
        private T SelectTemplateByType(IPortType gdsType)
        {
            T result;
            if (TypedDictionary.TryGetValue(gdsType.GetType(), out result))
            {
                return result;
            }

            var baseType = gdsType.BaseType;
            if (baseType != null)
            {
                return SelectTemplateByType(baseType);
            }

            return DefaultValue;
        }
    }
}
