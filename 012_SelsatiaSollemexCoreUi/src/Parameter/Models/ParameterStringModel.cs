/*
 * Stores a parameter value as text, keeping the validity expression, encoding and byte length
 * alongside as plain properties. SetValue turns any input into a string, passing the invariant
 * culture to the conversion. TryGetValue succeeds only when the requested type can hold a string.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class ParameterStringModel : ParameterModelBase, IParameterStringModel
	{
		public ParameterStringModel()
		{
			Value = String.Empty;
		}

		public ParameterStringModel(string id, string key)
			: this()
		{
			Id = id;
			Key = key;
		}

		/// <summary>
		/// The single key serves as both Id and Key.
		/// </summary>
		public ParameterStringModel(string key)
			: this(key, key)
		{
		}

		public string Value
		{
			get => Get<string>();
			set => Set(value);
		}
		
		public string ValidityExpression { get; set; }

		public EncodingTypeEnum Encoding { get; set; }

		public int ByteLength { get; set; }

		public override string Type => "string";

		public override string ValueString => Value;

		public override void SetValue<T>(T value)
		{
			Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture);
		}

		public override bool TryGetValue<T>(out T result)
		{
			// A null Value fails this test, so an unset string reports false; T must be string or
			// a type that string derives from or implements, such as object.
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
