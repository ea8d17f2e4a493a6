/*
 * Twelve-hour or twenty-four-hour time format, converted by TimeFormatTypeConverter, with each
 * member given a localizable description from the shared resources.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Contracts
{
	[TypeConverter(typeof(TimeFormatTypeConverter))]    
	public enum TimeFormatType
	{
		[LocalizableDescription("TimeFormatType12h", typeof(Resources.Resources))]
		TwelveHours,

		[LocalizableDescription("TimeFormatType24h", typeof(Resources.Resources))]
		TwentyFourHours
	}
}
