/*
 * Turns filter strings into dictionaries that map filter type to value, and turns such
 * dictionaries back into strings. Parse splits each string into comma-separated Type=value entries
 * and maps the type name through the enum's TypeConverter. It then checks each value against that
 * type's pattern and keeps the first valid value per type; a string with no valid entry is
 * dropped. Serialize walks each dictionary, writes non-blank values as Type=value and joins them
 * with commas, dropping dictionaries that produce nothing. All state is static and read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class ParameterDatapointviewFilterFactory : IParameterDatapointviewFilterFactory
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterDatapointviewFilterFactory));

		/// <summary>
		/// Converts between filter type names and enum values in both directions, so parsing and
		/// serializing use the same spelling.
		/// </summary>
		private static readonly TypeConverter FilterValueConverter = TypeDescriptor.GetConverter(typeof(ParameterDatapointviewFilterValue));

		/// <summary>
		/// Splits entries when parsing, and its first char joins entries when serializing, so a
		/// value must not contain a comma to come back unchanged.
		/// </summary>
		private static readonly char[] EntrySeparator = ",".ToCharArray();

		private static readonly char[] ValueSeparator = "=".ToCharArray();

		/// <summary>
		/// One pattern per filter type; a type without an entry here is rejected during parsing.
		/// DatapointIndex only requires leading digits, so "10-20" passes.
		/// </summary>
		private static readonly IDictionary<ParameterDatapointviewFilterValue, Regex> ValueValidators = new []
		{
			new
			{
				// The URN patterns need at least one alphanumeric segment after the prefix:
				// 'de.selsatia.schema.channels.a1' passes, while 'de.selsatia.schema.channels' and
				// 'de.selsatia.schema.channels.a-b' fail.
				Type = ParameterDatapointviewFilterValue.DatapointUrn, 
				Expression = new Regex(@"^de\.selsatia\.schema\.datapoints(\.[A-Za-z0-9]+)+$")
			},
			new
			{
				Type = ParameterDatapointviewFilterValue.ChannelUrn, 
				Expression = new Regex(@"^de\.selsatia\.schema\.channels(\.[A-Za-z0-9]+)+$")
			},
			new
			{
				Type = ParameterDatapointviewFilterValue.FunctionUrn, 
				Expression = new Regex(@"^de\.selsatia\.schema\.functions(\.[A-Za-z0-9]+)+$")
			},
			new
			{
				Type = ParameterDatapointviewFilterValue.DatapointName, 
				Expression = new Regex(@"^[A-Za-z0-9]+$")
			},
			new
			{
				Type = ParameterDatapointviewFilterValue.DatapointIndex, 
				Expression = new Regex(@"^\d+")
			}
		}.ToDictionary(entry => entry.Type, entry => entry.Expression);

		/// <summary>
		/// A null array gives an empty sequence; each string is parsed on its own and failures
		/// become null, which WhereNotNull removes, so the output can be shorter than the input.
		/// </summary>
		public IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> Parse(params string[] values) =>
			(values ?? new string[0]).Select(filter => TryParseFilter(filter, out IDictionary<ParameterDatapointviewFilterValue, string> result)
				? result : null).WhereNotNull();

		/// <summary>
		/// Values are written without being checked against ValueValidators; only blank values and
		/// dictionaries that yield no entry are left out.
		/// </summary>
		public IEnumerable<string> Serialize(params IDictionary<ParameterDatapointviewFilterValue, string>[] filters) =>
			filters.Select(filter => TrySerializeFilter(filter, out string result) ? result : null).WhereNotNull();

		/// <summary>
		/// A filter is "Type=value" pairs separated by commas, e.g.
		/// "ChannelUrn=de.selsatia.schema.channels.a,DatapointIndex=5". Invalid pairs are skipped and the rest
		/// kept; false only when no pair survived.
		/// </summary>
		private bool TryParseFilter(string value, out IDictionary<ParameterDatapointviewFilterValue, string> filter)
		{
			filter = new Dictionary<ParameterDatapointviewFilterValue, string>();
			
			string[] entries = value.Split(EntrySeparator);
					
			if (entries?.Length > 0)
			{
				foreach (string entry in entries)
				{
					// Example: 'DatapointName=Temp1,DatapointName=Temp2,DatapointIndex=x' keeps
					// only DatapointName=Temp1; the repeated type and the non-digit index are
					// logged and skipped.
					if (TryParseEntry(entry, out var entryKey, out string entryValue))
					{
						if (!filter.ContainsKey(entryKey))
						{
							if (ValueValidators.ContainsKey(entryKey))
							{
								if (ValueValidators[entryKey].IsMatch(entryValue))
								{
									filter.Add(entryKey, entryValue);
								}
								else
								{
									Log.Debug($"Filter '{value}' does not contain any valid content ('{entryValue}').");
								}
							}
							else
							{
								Log.Debug($"Filter '{value}' is not supported by the content validator.");
							}
						}
						else
						{
							Log.Debug($"Filter '{value}' with the type was already created.");
						}
					}
				}
			}
			else
			{
				Log.Debug($"Filters '{value}' is empty.");
			}

			return filter.Any();
		}

		private bool TryParseEntry(string entry, out ParameterDatapointviewFilterValue key, out string value)
		{
			string[] parts = entry.Split(ValueSeparator);

			// Exactly one '=' is required: 'DatapointName=a=b' splits into three parts and is
			// rejected, as is an entry with no '=' at all.
			if (parts?.Length == 2)
			{
				// The text before '=' must convert to a filter type; only an enum result is
				// accepted as the key.
				if (FilterValueConverter.ConvertFromString(parts[0]) is ParameterDatapointviewFilterValue result)
				{
					key = result;
					value = parts[1];

					return true;
				}
			}

			Log.Error($"Filter '{entry}' contains not the correct amount of parts.");

			key = default(ParameterDatapointviewFilterValue);
			value = null;

			return false;
		}

		private bool TrySerializeFilter(IDictionary<ParameterDatapointviewFilterValue, string> filter, out string value)
		{
			var builder = new StringBuilder();

			foreach (var filterEntryKey in filter.Keys)
			{
				if (TrySerializeEntry(filterEntryKey, filter[filterEntryKey], out string entry))
				{
					// A separator follows every entry, and the trailing one is cut off once the
					// loop ends.
					builder.Append(entry).Append(EntrySeparator[0]);
				}
			}
			
			if (builder.Length > 0)
			{
				// Example: {ChannelUrn: 'x', DatapointName: ''} builds 'ChannelUrn=x,' and then
				// yields 'ChannelUrn=x'; the empty value was skipped.
				value = builder.Remove(builder.Length - 1, 1).ToString();

				return true;
			}

			Log.Debug($"No values in filter {filter}.");

			value = null;

			return false;
		}
		
		private bool TrySerializeEntry(ParameterDatapointviewFilterValue key, string value, out string entry)
		{
			string typeString = FilterValueConverter.ConvertToString(key);
			
			// A blank type name or a blank value makes the entry fail, so that pair is left out of
			// the serialized filter.
			if (typeString != null && !string.IsNullOrWhiteSpace(typeString))
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					entry = $"{typeString}{ValueSeparator[0]}{value}";

					return true;
				}

				Log.Debug($"The value of parameter view filter type '{key}'is empty.");
			}
			else
			{
				Log.Error($"The parameter view filter type '{key}' could not be converted to string.");
			}

			entry = null;

			return false;
		}
	}
}
