/*
 * Holds an unsigned integer parameter whose resolution, unit, value and range are stored through
 * Get and Set. SetValue converts any input to uint, passing the invariant culture to the
 * conversion.
 */
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class ParameterUIntModel : ParameterModelBase, IParameterUIntModel
	{
		public uint Resolution
		{
			get => Get<uint>();
			set => Set(value);
		}

		public string Unit
		{
			get => Get<string>();
			set => Set(value);
		}

		public uint Value
		{
			get => Get<uint>();
			set => Set(value);
		}

		public uint Min
		{
			get => Get<uint>();
			set => Set(value);
		}

		public uint Max
		{
			get => Get<uint>();
			set => Set(value);
		}

		public override string Type => "unsigned";
		
		public override string ValueString => Value.ToString();

		public override void SetValue<T>(T value)
		{
			Value = TypeConversion.ConvertToUInt32(value, CultureInfo.InvariantCulture);
		}

		public override bool TryGetValue<T>(out T result)
		{
			// The boxed uint only matches uint or a type it derives from or implements, so
			// TryGetValue<int> or TryGetValue<long> returns false with a default of 0.
			if (Value is T)
			{
				result = Value.Convert<T>(CultureInfo.CurrentCulture);

				return true;
			}
	
			result = default(T);

			return false;
		}
	}
}
