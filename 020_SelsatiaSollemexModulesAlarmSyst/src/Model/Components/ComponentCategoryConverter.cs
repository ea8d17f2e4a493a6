/*
 * TypeConverter that turns category names given as strings into ComponentCategory values. Any
 * unrecognised text is logged as a warning and falls back to Components. Converting the other way
 * yields the enum member name.
 */
using log4net;
using System;
using System.Globalization;
using System.Reflection;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
  using System.ComponentModel;
  using Universal.Logging;

  public class ComponentCategoryConverter : TypeConverter
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Only string input is declared convertible; every other source type returns false without
      // asking the base converter.
      if (sourceType == typeof(string))
        return true;

      return false;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // ComponentCategory is the only target type this reports as supported.
      if (destinationType == typeof(ComponentCategory))
        return true;

      return false;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // A non-string value makes this cast throw InvalidCastException. A null string matches no
      // case, so it reaches the default branch.
      string strValue = (string)value;
        // Matching is exact and case-sensitive, so "inputs" goes to the default branch and becomes
        // Components.
        switch (strValue)
        {
            case "Components":
                return ComponentCategory.Components;
            case "IOModules":
                return ComponentCategory.IOModules;
            case "Inputs":
                return ComponentCategory.Inputs;
            case "Keyfobs":
                return ComponentCategory.Keyfobs;
            case "Keypads":
                return ComponentCategory.Keypads;
            case "Outputs":
                return ComponentCategory.Outputs;
            case "RFDoorcylinder":
                return ComponentCategory.RFDoorcylinder;
            case "Repeater":
                return ComponentCategory.Repeater;
            case "Sirens":
                return ComponentCategory.Sirens;
            case "WirelessAsyncDevices":
                return ComponentCategory.WirelessAsyncDevices;
            case "WirelessSyncDevices":
                return ComponentCategory.WirelessSyncDevices;
            default:
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to ComponentCategory, assume that it is Components", strValue));
                return ComponentCategory.Components;
        }
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Returns the member name, so Keyfobs gives "Keyfobs", which ConvertFrom maps back to the
      // same value; destinationType is not checked.
      return ((ComponentCategory)value).ToString();
    }
  }
}
