/*
 * Converts a weekday selection between a bool array and its XML string, where a set day shows a
 * letter and an unset day a dash.
 */
using System.Text;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class ParserHelper
    {
        public static string WeekdaysToXml(bool[] weekdays)
        {
            var toDaysOfTheWeek = new StringBuilder(7);
            for (int i = 0; i < weekdays.Length; i++)
            {
                // Position i takes the letter at index i of "MTWTFSS", so
                // {true,false,true,false,false,false,true} becomes "M-W---S".
                toDaysOfTheWeek.Append(weekdays[i] ? "MTWTFSS"[i] : '-');
            }

            return toDaysOfTheWeek.ToString();
        }

        public static bool[] WeekdaysFromXml(XElement element)
        {
            var weekdays = new bool[7];

            // A missing element selects every day.
            if (element == null)
            {
                for (int i = 0; i < weekdays.Length; i++)
                {
                    weekdays[i] = true;
                }
            }
            else
            {
                var weekdaysString = (string)element;

                for (int i = 0; i < weekdays.Length; i++)
                {
                    // Any character other than a dash counts as set.
                    weekdays[i] = weekdaysString[i] != '-';
                }
            }

            return weekdays;
        }
    }
}
