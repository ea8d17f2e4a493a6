/*
 * Maps numeric result codes, given as an int or as decimal text, onto the five
 * ComponentResultStates values. Several code ranges fold into Error or Waiting, and any other code
 * throws an ArgumentException.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public static class ComponentResultState
    {
        /// <summary>
        /// Null or empty text yields null rather than a state. Text that is not an Int32, such as
        /// "abc", throws, while "1001" parses and falls in the 1000–1003 range, giving Error.
        /// </summary>
        public static ComponentResultStates? From(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (Int32.TryParse(value, out var intValue))
            {
                return From(intValue);
            }

            throw new ArgumentException($"value is no int {value}");
        }

        public static ComponentResultStates From(int value)
        {
            switch (value)
            {
                case 0: return ComponentResultStates.Waiting;
                case 1: return ComponentResultStates.Configure;
                case 2: return ComponentResultStates.Success;
                case 3: return ComponentResultStates.Error;
                case 4: return ComponentResultStates.Canceled;
                // Both 2 and 999 resolve to Success.
                case 999: return ComponentResultStates.Success;
                case int n when n >= 1000 && n <= 1003: return ComponentResultStates.Error; //restparam error
                case int n when n >= 10001 && n <= 10010: return ComponentResultStates.Waiting; //different states of running event
                case int n when n >= 11100 && n <= 11113: return ComponentResultStates.Error; //ApiError   
                default:
                    throw new ArgumentException($"unknown code {value}");
            }
        }
    }
}
