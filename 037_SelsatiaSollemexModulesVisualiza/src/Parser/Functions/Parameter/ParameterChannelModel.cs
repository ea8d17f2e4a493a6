/*
 * A channel parameter tagged "channel" that keeps its selection as a string in the property store;
 * Values and ShowDerived are plain properties outside that store.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Globalization;
    using Sollemex.Universal;
    using Sollemex.Universal.Infrastructure.Mvvm;

    public class ParameterChannelModel : ParameterModelBase
    {
        public string[] Values { get; set; }

        public string Value
        {
            get { return this.Get<string>("Value"); }
            set { this.Set(value, "Value"); }
        }

        public override string Type
        {
            get { return "channel"; }
        }

        public override string ValueString
        {
            // Returned unchanged, so a null Value gives a null ValueString.
            get { return this.Value; }
        }

        public bool ShowDerived { get; set; }

        public override void SetValue<T>(T value)
        {
            // Any input is turned into a string with the invariant culture, with no check against
            // Values.
            this.Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture);
        }
    }
}
