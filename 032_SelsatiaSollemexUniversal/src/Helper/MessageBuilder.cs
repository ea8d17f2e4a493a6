using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Fills "{Name}" placeholders in a template. Placeholder names may only contain letters and
    /// digits.
    /// </summary>
    public class MessageBuilder
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MessageBuilder));
        private string message;
        /// <summary>
        /// The pattern also matches "{}", which the length check in the constructor skips.
        /// </summary>
        private static readonly Regex PlaceHolderExpression = new Regex(@"\{[a-zA-Z0-9]*\}");

        private readonly IDictionary<string, string> placeholders = new Dictionary<string, string>();
        
        public MessageBuilder(string template)
        {
            message = template;
            foreach (Match matchingPlaceholder in PlaceHolderExpression.Matches(template))
            {
                string placeholder = matchingPlaceholder.Value;
                // A length greater than 3 requires a name of at least two characters, so
                // one-letter placeholders such as "{a}" are never registered and cannot be
                // replaced.
                if ((placeholder != null) && (placeholder.Length > 3))
                {
                    // Keys are stored without braces, for example "{Count}" becomes "Count".
                    // Duplicate placeholders share one entry, and string.Replace replaces all of
                    // them.
                    string key = placeholder.Substring(1, placeholder.Length - 2);
                    if (!placeholders.ContainsKey(key))
                        placeholders.Add(key, placeholder);
                }
            }
        }

        /// <summary>
        /// Replaces the given <see cref="placeholder"/> with the given value of <see cref="replacement"/>
        /// </summary>
        /// <example>
        /// MessageBuilder.Replace("{resource}", "License");
        /// </example>
        /// <param name="placeholder">a custom placeholder like "{resource}" for resource name</param>
        /// <param name="replacement">the value of the replacement</param>
        public MessageBuilder Replace(string placeholder, string replacement)
        {
            // Here the placeholder must include its braces, as in "{resource}". An unknown
            // placeholder only logs an error and leaves the message as it is.
            if (placeholders.Values.Contains(placeholder))
                message = message.Replace(placeholder, replacement);
            else
                Log.Error($"'{placeholder}' is not part of the resource.\nCurrent message: \"{message}\"");
            return this;
        }

        /// <summary>
        /// Replaces every property of <see cref="source"/> if a placeholder with the same name is present in the resource message
        /// </summary>
        /// <example>
        /// <code>
        /// class Dummy { public string Hello {get;set;} = "Hello World"; }
        /// //given "{Hello}" resource message
        /// builder.Replace(new Dummy());
        /// </code>
        /// </example>
        /// <typeparam name="TObject">dynamic type</typeparam>
        /// <param name="source">dynamic object</param>
        /// <param name="fallbackValue">used when properties value cannot be used (null)</param>
        public MessageBuilder Replace<TObject>(TObject source, string fallbackValue = null)
        {
            // Placeholders with no matching public property are left in the message without any
            // log entry.
            foreach (KeyValuePair<string, string> pair in placeholders)
            {
                string propertyName = pair.Key;
                string placeholder  = pair.Value;
                TryUpdateMessage(placeholder, source, propertyName, fallbackValue);
            }

            return this;
        }

        /// <summary>
        /// Replaces a given <see cref="propertyName"/> of <see cref="source"/> if a placeholder with the same name is present in the resource message
        /// </summary>
        /// <example>
        /// <code>
        /// class Dummy { public string Hello {get;set;} = "Hello World"; }
        /// //given "{Hello}" resource message
        /// builder.Replace("Hello", new Dummy());
        /// </code>
        /// </example>
        /// <typeparam name="TObject">dynamic type</typeparam>
        /// <param name="propertyName">property name</param>
        /// <param name="source">dynamic object</param>
        /// <param name="fallbackValue">used when properties value cannot be used (null)</param>
        public MessageBuilder Replace<TObject>(string propertyName, TObject source, string fallbackValue = null)
        {
            // propertyName is looked up without braces and is case sensitive.
            if (placeholders.ContainsKey(propertyName))
            {
                string placeholder = placeholders[propertyName];
                if (!TryUpdateMessage(placeholder, source, propertyName, fallbackValue))
                    Log.Error($"The placeholder '{placeholder}' could not be replaced with the value of '{propertyName}'. The object {typeof(TObject).Name} may not contain such a property.\nCurrent message: \"{message}\"");
            }
            else Log.Error($"'{{{propertyName}}}' is not part of the resource.\nCurrent message: \"{message}\"");
            return this;
        }

        public string Build() => message;
        public override string ToString() => message;

        /// <summary>
        /// Looks up the property on the static type TObject, not on the runtime type, so properties
        /// of a derived class are not found when source is passed as its base type.
        /// </summary>
        private bool TryUpdateMessage<TObject>(string placeholder, TObject source, string propertyName, string fallbackValue = null)
        {
            PropertyInfo prop = typeof(TObject).GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (prop != null)
            {
                MethodInfo method = prop.GetMethod;
                if (method != null)
                {
                    // A null value becomes fallbackValue, or an empty string when that is null
                    // too. A null source throws TargetException.
                    string value = method.Invoke(source, null)?.ToString() ?? fallbackValue ?? string.Empty;
                    message = message.Replace(placeholder, value);
                    return true;
                }
            }

            return false;
        }
    }
}
