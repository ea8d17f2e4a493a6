using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.TypeConverter;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Defines how a date is shown
    /// </summary>
    [TypeConverter(typeof(DateFormatTypeConverter))]
    public enum DateFormatType
    {
        /// <summary>
        /// date format is like "31.12.2016" or "31.12.2016 23:59:59" etc
        /// </summary>
        [LocalizableDescription("DateFormatTypeEuropean", typeof(Resources.Resources))]
        European,

        /// <summary>
        /// date format is like "12/31/2016" or "12/31/2016 11:59:59 PM" etc
        /// </summary>
        [LocalizableDescription("DateFormatTypeAmerican", typeof(Resources.Resources))]
        American
    }
}
