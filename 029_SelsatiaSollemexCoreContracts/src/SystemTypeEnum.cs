/*
 * Classifies system types and converts them through SystemTypeEnumConverter. Values are implicit
 * and count from zero in declaration order, so inserting a member shifts the number of every later
 * member. Only the first six members carry a localizable description from the shared resources.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	[TypeConverter(typeof(SystemTypeEnumConverter))]
	public enum SystemTypeEnum
	{
		[LocalizableDescription("SystemTagUndefined", typeof(Resources.Resources))]
		Undefined,

		[LocalizableDescription("SystemTagKnx", typeof(Resources.Resources))]
		Knx,

		[LocalizableDescription("SystemTagGeneric", typeof(Resources.Resources))]
		Generic,

		[LocalizableDescription("SystemTagAlarm", typeof(Resources.Resources))]
		Alarm,

		[LocalizableDescription("SystemTagDcs", typeof(Resources.Resources))]
		Dcs,

		[LocalizableDescription("SystemTagSda", typeof(Resources.Resources))]
		Sda,
		/// <summary>
		/// Members from here to the end have no LocalizableDescription attribute.
		/// </summary>
		KnxAndIp,
		DoorCommunicationModule,
		IOSubsystem,
		Gateway,
		FromEnvironment,
		LxControl,
		LxMotion,
		TempTaster,
		Actuator,
		Smart,
		KnxSda,
		Physical,
		DeviceTpIntercom,
		KNXIPRouter,
		Dali,
		SyriTro,
		Unknown,
		Common,
		Visu,
		Gls,
		Con41,
		Logic,
		TimeTrigger,
		Foundation,
		Visual,
		DualW,
		Live
	}
}
