/*
 * Lists the kinds of diagnostic test a result can come from. Undefined is first, so it is also the
 * enum's default value.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Enumerations
{
    using System.ComponentModel;
    using Universal.Converter;

    [TypeConverter(typeof(DefaultEnumTypeConverter<DiagnosticTestMode>))]
    public enum DiagnosticTestMode
    {
        Undefined,
        Installer,
        Repeater,
    }
}
