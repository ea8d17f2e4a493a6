/*
 * Builds and splits package ids of the form type-firmware-hardware, joined by '-'. Create
 * assembles the id, CanCreate checks the parts beforehand, and the three getters take an id back
 * apart by position.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;

    public class DevicePackageIdBuilder
    {
        private const char Separator = '-';

        public static string Create(string type, string firmwareVersion, string hardwareVerion)
        {
            if (string.IsNullOrWhiteSpace(hardwareVerion))
            {
                hardwareVerion = "10";
            }

            return $"{type}{Separator}{firmwareVersion}{Separator}{hardwareVerion}";
        }

        public static bool CanCreate(string type, string version, string hardware)
        {
            return IsValidType(type) && IsValidVersion(version) && IsValidHardware(hardware);
        }

        public static string GetType(string packageId)
        {
            return GetPackageIdPart(packageId, 0);
        }

        public static string GetFirmwareVersion(string packageId)
        {
            return GetPackageIdPart(packageId, 1);
        }

        public static string GetHardwareVersion(string packageId)
        {
            return GetPackageIdPart(packageId, 2);
        }

        private static bool IsValidHardware(string hardware)
        {
            return !string.IsNullOrEmpty(hardware);
        }

        private static bool IsValidVersion(string version)
        {
            return version != null && version.Split('.').Length == 4;
        }

        private static bool IsValidType(string type)
        {
            return !string.IsNullOrEmpty(type);
        }

        /// <summary>
        /// Returns null unless the id splits into exactly three parts, so a type or version that
        /// itself contains '-' makes every getter return null. A null packageId throws.
        /// </summary>
        private static string GetPackageIdPart(string packageId, int part)
        {
            string[] array = packageId.Split('-');

            return array.Length != 3 ? null : array[part];
        }
    }
}
