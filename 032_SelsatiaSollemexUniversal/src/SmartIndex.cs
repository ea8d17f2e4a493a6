using System;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Smart index over a string value that its owner stores. A new index is placed between two
    /// neighbours by picking a digit string that sorts (ordinal) between them, so no sibling has
    /// to be renumbered.
    /// </summary>
    public class SmartIndex : ISmartIndex
    {
        private readonly Func<string> getValue;
        private readonly Action<string> setValue;

        public SmartIndex(Func<string> getValue, Action<string> setValue)
        {
            this.getValue = getValue;
            this.setValue = setValue;
        }

        /// <summary>
        /// An index holding its own value, placed between the two neighbours; a null neighbour
        /// means the list's end.
        /// </summary>
        public SmartIndex(ISmartIndex predecessor, ISmartIndex successor)
        {
            string value = null;
            getValue = () => value;
            setValue = newValue => value = newValue;
            SetNewIndex(predecessor, successor);
        }

        public string Value
        {
            get { return getValue(); }
            set { setValue(value); }
        }

        public void SetNewIndex(ISmartIndex predecessor, ISmartIndex successor)
        {
            Value = CreateNewIndex(predecessor?.Value, successor?.Value);
        }

        public void SetNewIndex(IPositionable predecessor, IPositionable successor)
        {
            SetNewIndex(predecessor?.SmartIndex, successor?.SmartIndex);
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(Value, (obj as ISmartIndex)?.Value);
        }

        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Returns an index that sorts after the predecessor's value and before the successor's.
        /// </summary>
        public static string CreateNewIndex(ISmartIndex predecessor, ISmartIndex successor = null)
        {
            return CreateNewIndex(predecessor?.Value, successor?.Value);
        }

        /// <summary>
        /// Returns an index that sorts after predecessor and before successor; null stands for the
        /// start or the end of the list.
        /// </summary>
        public static string CreateNewIndex(string predecessor, string successor = null)
        {
            var lower = predecessor ?? string.Empty;
            var upper = successor;
            if (upper != null && string.CompareOrdinal(lower, upper) >= 0)
            {
                // Neighbours out of order: place the index after the predecessor.
                upper = null;
            }

            var result = new StringBuilder();
            for (var i = 0; ; i++)
            {
                if (upper != null && i >= lower.Length && i >= upper.Length)
                {
                    // Nothing sorts between "1" and "10"; fall back to a place after the predecessor.
                    upper = null;
                }

                var low = i < lower.Length ? Digit(lower[i]) : 0;
                var high = upper == null ? 10 : (i < upper.Length ? Digit(upper[i]) : 0);
                var middle = (low + high) / 2;
                if (middle > low)
                {
                    return result.Append((char)('0' + middle)).ToString();
                }

                result.Append((char)('0' + low));
                if (high > low)
                {
                    // The prefix is now below the successor, so it no longer bounds the rest.
                    upper = null;
                }
            }
        }

        /// <summary>
        /// The highest of the given indexes, or null when there is none.
        /// </summary>
        public static string CalculateHighestSmartIndex(params string[] indexes)
        {
            return indexes.Where(index => index != null).OrderBy(index => index, StringComparer.Ordinal).LastOrDefault();
        }

        private static int Digit(char character)
        {
            return char.IsDigit(character) ? character - '0' : 9;
        }
    }
}
