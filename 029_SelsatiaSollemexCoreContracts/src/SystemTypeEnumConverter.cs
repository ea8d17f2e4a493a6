/*
 * Maps each SystemTypeEnum value to its stored string through the table that the base converter
 * reads via EnumValueDictionary, with Undefined reported as the default value.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class SystemTypeEnumConverter : CustomEnumTypeConverterBase<SystemTypeEnum>
	{
		/// <summary>
		/// Most strings equal the member name, but Knx maps to "KNX", Dcs to "DCS" and Sda to
		/// "SDA", so the stored text is not always the enum name. A member left out of this table
		/// has no string here.
		/// </summary>
		private static readonly Dictionary<SystemTypeEnum, string> SystemTypeList
			= new Dictionary<SystemTypeEnum, string>
			{
				{ SystemTypeEnum.Knx, "KNX" },
				{ SystemTypeEnum.Alarm, "Alarm" },
				{ SystemTypeEnum.Generic, "Generic" },
				{ SystemTypeEnum.Dcs, "DCS" },
				{ SystemTypeEnum.Sda, "SDA" },
				{ SystemTypeEnum.Actuator, "Actuator" },
				{ SystemTypeEnum.Smart, "Smart" },
				{ SystemTypeEnum.KnxSda, "KnxSda" },
				{ SystemTypeEnum.Physical, "Physical" },
				{ SystemTypeEnum.DeviceTpIntercom, "DeviceTpIntercom" },
				{ SystemTypeEnum.KNXIPRouter, "KNXIPRouter" },
				{ SystemTypeEnum.Dali, "Dali" },
				{ SystemTypeEnum.SyriTro, "SyriTro" },
				{ SystemTypeEnum.Unknown, "Unknown" },
				{ SystemTypeEnum.Common, "Common" },
				{ SystemTypeEnum.Visu, "Visu" },
				{ SystemTypeEnum.Gls, "Gls" },
				{ SystemTypeEnum.Con41, "Con41" },
				{ SystemTypeEnum.Logic, "Logic" },
				{ SystemTypeEnum.TimeTrigger, "TimeTrigger" },
				{ SystemTypeEnum.Foundation, "Foundation" },
				{ SystemTypeEnum.Visual, "Visual" },
				{ SystemTypeEnum.DualW, "DualW" },
				{ SystemTypeEnum.Live, "Live" },
				{ SystemTypeEnum.Undefined, "Undefined" }
			};

		public override SystemTypeEnum GetDefault => SystemTypeEnum.Undefined;

		protected override Dictionary<SystemTypeEnum, string> EnumValueDictionary => SystemTypeList;
	}
}
