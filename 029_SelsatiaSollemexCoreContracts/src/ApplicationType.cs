/*
 * Lists the application kinds an application model can have. The first ten members carry
 * LocalizableDescription attributes that point at resource keys for their display text. The rest
 * carry none, so any text shown for them does not come from these attributes.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// TypeConverterAttribute binds the generic DefaultEnumTypeConverter to this enum, so
    /// TypeDescriptor-based conversions such as data binding go through it.
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<ApplicationType>))]
    public enum ApplicationType
    {
        /// <summary>
        /// No member is numbered explicitly, so values follow declaration order from 0. An
        /// uninitialized ApplicationType therefore reads as DeviceStack, and inserting a member
        /// shifts the value of every later one.
        /// </summary>
        [LocalizableDescription("ApplicationTagDeviceStack", typeof(Resources.Resources))]
        DeviceStack,
        [LocalizableDescription("ApplicationTagLogic", typeof(Resources.Resources))]
        Logic,
        [LocalizableDescription("ApplicationTagTimer", typeof(Resources.Resources))]
        Timer,
        [LocalizableDescription("ApplicationTagScenes", typeof(Resources.Resources))]
        Scenes,
        [LocalizableDescription("ApplicationTagSequences", typeof(Resources.Resources))]
        Sequences,
        [LocalizableDescription("ApplicationTagVisu", typeof(Resources.Resources))]
        Visu,
        [LocalizableDescription("ApplicationTagAlarm", typeof(Resources.Resources))]
        Alarm,
        [LocalizableDescription("ApplicationTagDCS", typeof(Resources.Resources))]
        DCS,
        [LocalizableDescription("ApplicationTagSda", typeof(Resources.Resources))]
        Sda,
        [LocalizableDescription("ApplicationTagDualTec", typeof(Resources.Resources))]
        DualTec,
        VisuServer,
        Heating,
        TimeProgram,
        TrueState,
        PTM,
        SceneModule,
        SingleFunctionActuator,
        MultipleFunctionActuator,
        StandardApplication,
        Functions,
        IO,
        // The older visualization editor's applications (Sollemex.VisuModule.Editor): the visu generator whose files go to the devices, and the project's meta info root
        VisuModuleGenerator,
        MetaInfo
    }
}
