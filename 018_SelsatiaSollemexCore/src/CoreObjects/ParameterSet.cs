/*
 * Stores string settings grouped by set name and returns them as typed values. The set is chosen
 * by a system type converted to its invariant string.
 */
namespace Selsatia.Sollemex.Core.CoreObjects
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Contracts;

    public class ParameterSet
    {
        private readonly IDictionary<string, IDictionary<string, string>> paramterSets = new Dictionary<string, IDictionary<string, string>>();

        private readonly SystemTypeEnumConverter systemtTypeEnumConverter = new SystemTypeEnumConverter();

        public void Clear()
        {
            this.paramterSets.Clear();
        }

        /// <summary>
        /// A new set is created when its first key arrives. Adding a key that a set already holds
        /// throws, because Dictionary.Add rejects duplicates.
        /// </summary>
        public void Add(string set, string key, string value)
        {
            if (!this.paramterSets.ContainsKey(set))
            {
                var newSet = new Dictionary<string, string> { { key, value } };
                this.paramterSets.Add(set, newSet);
            }
            else
            {
                var set1 = this.paramterSets[set];
                set1.Add(key, value);
            }
        }

        /// <summary>
        /// Returns default(T) when the set or the key is missing, so a missing value cannot be told
        /// apart from a stored default.
        /// </summary>
        public T GetValue<T>(SystemTypeEnum alarm, string key)
        {
            var alarmKey = this.systemtTypeEnumConverter.ConvertToInvariantString(alarm);

            if (this.paramterSets.ContainsKey(alarmKey) && this.paramterSets[alarmKey].ContainsKey(key))
            {
                var value = this.paramterSets[alarmKey][key];
                return this.ConvertToTargetType<T>(value);
            }

            return default(T);
        }

        private T ConvertToTargetType<T>(string value)
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));
            object ret = default(T);
            // An empty or null stored string also gives default(T). Any other text goes through
            // T's type converter; for example, "30" read as int becomes 30.
            if (!string.IsNullOrEmpty(value))
            {
                ret = converter.ConvertFromInvariantString(value); 
            }

            return (T)ret;
        }
    }
}
