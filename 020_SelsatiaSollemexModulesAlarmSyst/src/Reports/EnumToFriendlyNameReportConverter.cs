/*
 * Looks up a report label for an enum value under the resource key made of the enum type name and
 * member name.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    using System;

    internal static class EnumToFriendlyNameReportConverter
    {
        public static string Convert<T>(T value)
        {
            var enumType = typeof(T);
            var name = Enum.GetName(enumType, value);
            var resource = enumType.Name + name;

            return ReportingResource.ResourceManager.GetString(resource);
        }
    }
}
