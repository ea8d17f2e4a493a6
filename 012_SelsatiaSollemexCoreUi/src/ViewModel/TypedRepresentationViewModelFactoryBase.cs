using System;
using System.Globalization;
using Prism.Events;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    /// Represent a Type specific Materialization of the Representation
    /// </summary>
    public abstract class TypedRepresentationViewModelFactoryBase
    {
        /// <summary>
        /// Receive bool from string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool? ReceiveBoolFromString(string value)
        {
            // Null and unparsable text both give null, so callers cannot tell them apart.
            if (value != null)
            {
                if (bool.TryParse(value, out var boolValue))
                {
                    return boolValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Receive String from bool
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ReceiveStringFromBool(bool? value)
        {
            return value?.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Receive DateTime From String
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual DateTime? ReceiveDateTimeFromString(string value)
        {
            // This uses the invariant culture, matching the writer below, which
            // always uses the invariant format.
            return value != null && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result) ? (DateTime?) result : null;
        }

        /// <summary>
        /// Receive string From DateTime
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ReceiveStringFromDateTime(DateTime? value)
        {
            // The fixed 24-hour invariant layout keeps stored dates independent of the culture.
            return value?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Receive TimeSpan from string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual TimeSpan? ReceiveTimeSpanFromString(string value)
        {
            // This uses the current culture because no provider is given.
            if (value != null && TimeSpan.TryParse(value, out var ts))
            {
                return ts;
            }

            return null;
        }

        /// <summary>
        /// Receive string from TimeSpan
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ReceiveStringFromTimeSpan(TimeSpan? value)
        {
            // The "c" format is the culture-invariant [-][d.]hh:mm:ss[.fffffff], for example
            // "1.02:03:04".
            return value?.ToString("c", CultureInfo.InvariantCulture);
        }
    }
}
