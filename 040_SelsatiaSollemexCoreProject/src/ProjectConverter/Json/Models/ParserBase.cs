/*
 * Shared helpers that turn Newtonsoft JSON tokens into nullable CLR values for the configuration
 * parser. Every Parse helper first unwraps the token through GetValue or GetArrayValue, which
 * accept either the value itself or a JProperty holding it, so they work both for indexer results
 * and for the JProperty children of an object. A missing token gives null silently; a token of the
 * wrong kind gives null and a logged warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Newtonsoft.Json.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
	abstract class ParserBase
	{
        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParserBase));

		#region HELPER

		/// <summary>
		/// Prefers a string annotation on a JValue, then the JProperty name; any other token, or a
		/// JValue without such an annotation, gives null.
		/// </summary>
		protected string GetName(JToken token) => (token as JValue)?.Annotation<string>() ?? (token as JProperty)?.Name;

        protected string ParseString(JToken token) => GetValue(token)?.Value<string>();
        protected IEnumerable<string> ParseStringArray(JToken token) => GetArrayValue(token)?.Values<string>();
        protected bool? ParseBool(JToken token) => GetValue(token)?.Value<bool?>();
		protected int? ParseInteger(JToken token) => GetValue(token)?.Value<int?>();
		protected double? ParseDouble(JToken token) => GetValue(token)?.Value<double?>();

        /// <summary>
        /// Converters are looked up once per enum type and shared by all parser instances.
        /// </summary>
        static readonly TypeConverter TypedElementTypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementTypeEnum));

        /// <summary>
        /// Converts an enum member name; only NotSupportedException is turned into null, and other
        /// converter exceptions reach the caller.
        /// </summary>
        protected TypedElementTypeEnum? ParseType(JToken token)
        {
            try
            {
                var converterSource = ParseString(token);
                return converterSource != null ? (TypedElementTypeEnum?)TypedElementTypeConverter.ConvertFromString(converterSource) : null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        static readonly TypeConverter TypedElementSubTypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));

        protected TypedElementSubTypeEnum? ParseSubType(JToken token)
        {
            try
            {
                var converterSource = ParseString(token);
                return converterSource != null ? (TypedElementSubTypeEnum?)TypedElementSubTypeConverter.ConvertFromString(converterSource) : null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Same unwrapping as GetValue but for arrays, used by ParseStringArray.
        /// </summary>
        JArray GetArrayValue(JToken token)
        {
            if (token == null) return null;

            var array = token is JArray
                ? token as JArray
                : (token as JProperty)?.Value as JArray;

            if (array == null)
            {
                Log.Warn($"Token {token}({token.GetType().Name}) ignored because of the type was not implemented.");
            }

            return array;
        }

		/// <summary>
		/// Example: for {"Id": 5}, both the indexer result 5 and the JProperty Id unwrap to the
		/// same JValue, while an object or array value yields null.
		/// </summary>
		JValue GetValue(JToken token)
		{
		    if (token == null) return null;

		    var value = token is JValue
				? token as JValue
				: (token as JProperty)?.Value as JValue;

			if (value == null)
			{
				Log.Warn($"Token {token}({token.GetType().Name}) ignored because of the type was not implemented.");
			}

			return value;
		}

		#endregion
	}

}
