/*
 * Converts CommissioningActionType members to and from their lower camel case names. String is the
 * only other type supported, in either direction. The enum names this class in its TypeConverter
 * attribute, so TypeDescriptor-based conversions use these two switch tables. Both tables must
 * change together whenever a member is added.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public class CommissioningActionTypeConverter : TypeConverter
    {
        /// <summary>
        /// Only string is accepted as a source. For any other type false is returned and the base
        /// class is not consulted.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Casts value straight to string, so a non-string argument throws InvalidCastException
        /// instead of falling back to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = (string)value;
            // Matching is exact and case-sensitive: "factoryReset" yields FactoryReset, while
            // "FactoryReset" or "factory_reset" match nothing.
            switch (stringValue)
            {
                case "download":
                    return CommissioningActionType.Download;
                case "factoryReset":
                    return CommissioningActionType.FactoryReset;
                case "unpair":
                    return CommissioningActionType.Unpair;
                case "connect":
                    return CommissioningActionType.Connect;
                case "reset":
                    return CommissioningActionType.Reset;
                case "deepReset":
                    return CommissioningActionType.DeepReset;
                case "errorDuringUnpair":
                    return CommissioningActionType.ErrorDuringUnpair;
                case "unpairUpdate":
                    return CommissioningActionType.UnpairUpdate;
                case "update":
                    return CommissioningActionType.Update;
                case "commission":
                    return CommissioningActionType.Commission;
                case "importItem":
                    return CommissioningActionType.ImportItem;
                case "exportItem":
                    return CommissioningActionType.ExportItem;
                case "notSet":
                    return CommissioningActionType.NotSet;
            }

            // Unknown text and a null string both end here and return null instead of throwing, so
            // callers must check the result before unboxing it.
            return null;
        }

        /// <summary>
        /// destinationType is not inspected, so every call yields a string or null. The value is
        /// unboxed to CommissioningActionType without a type check.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Each case mirrors one case in ConvertFrom, so a member turned into text and back is
            // the same member, for example DeepReset to "deepReset" to DeepReset.
            switch ((CommissioningActionType)value)
            {
                case CommissioningActionType.Download:
                    return "download";
                case CommissioningActionType.FactoryReset:
                    return "factoryReset";
                case CommissioningActionType.Unpair:
                    return "unpair";
                case CommissioningActionType.Connect:
                    return "connect";
                case CommissioningActionType.Reset:
                    return "reset";
                case CommissioningActionType.DeepReset:
                    return "deepReset";
                case CommissioningActionType.ErrorDuringUnpair:
                    return "errorDuringUnpair";
                case CommissioningActionType.UnpairUpdate:
                    return "unpairUpdate";
                case CommissioningActionType.Update:
                    return "update";
                case CommissioningActionType.Commission:
                    return "commission";
                case CommissioningActionType.ImportItem:
                    return "importItem";
                case CommissioningActionType.ExportItem:
                    return "exportItem";
                case CommissioningActionType.NotSet:
                    return "notSet";
            }

            // Only reached for a numeric value outside the named members.
            return null;
        }
    }
}
