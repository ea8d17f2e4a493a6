/*
 * Maps time format types to stored strings: "false" for twelve-hour and "true" for
 * twenty-four-hour, so the stored value reads as a 24-hour flag rather than an enum name.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class TimeFormatTypeConverter : CustomEnumTypeConverterBase<TimeFormatType>
	{
		private static readonly Dictionary<TimeFormatType, string> FormatTypeDictionary =
			new Dictionary<TimeFormatType, string>
			{
				{ TimeFormatType.TwelveHours, "false" },
				{ TimeFormatType.TwentyFourHours, "true" }
			};

		protected override Dictionary<TimeFormatType, string> EnumValueDictionary => FormatTypeDictionary;
	}
}
