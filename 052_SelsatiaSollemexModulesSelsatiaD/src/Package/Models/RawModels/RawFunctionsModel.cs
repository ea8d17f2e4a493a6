using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	/// <summary>
	/// Raw model of §functions.obvobex which represents the functions.obvobex file.
	/// </summary>
	public class RawFunctionsModel
	{
		/// <summary>
		/// Functions is enumerated on every indexer call, so a lazy sequence is re-evaluated each
		/// time and the order it yields defines the index.
		/// </summary>
		public IEnumerable<Function> Functions { get; internal set; }

		/// <summary>
		/// Gets the function at index
		/// </summary>
		/// <param name="index">Index of function</param>
		/// <returns>Function or null if index is out of range</returns>
		public Function this[int index]
		{
			get
			{
				// Functions must not be null: Count() throws on a null sequence, so the range
				// check only guards indexes below zero or at or past the end.
				if (index < 0 || Functions.Count() <= index)
				{
					// Index 3 on a list of three functions lands here and yields null instead of
					// throwing.
					return null;
				}

				// ToArray copies the whole sequence on each access, so a loop over all indexes
				// costs time proportional to the square of the count.
				return Functions.ToArray()[index];
			}
		}

		public class Function
		{
			public string Urn { get; internal set; }
			public string Name { get; internal set; }
			public string DefaultIcon { get; internal set; }
			public string Trade { get; internal set; }
			public bool? SupportsTimer { get; internal set; }
			/// <summary>
			/// Channels of this function, each carrying its own function parameters and parameter
			/// sets.
			/// </summary>
			public IEnumerable<Channel> Channels { get; internal set; }
			public IEnumerable<IRawParameterModelBase> Parameters { get; internal set; }
			public IEnumerable<IRawParameterSet> ParameterSets { get; internal set; }

		}

		/// <summary>
		/// Combines the channel part and the parameter part of the raw file into one object.
		/// </summary>
		public class Channel
		{
			//From channel part in raw model
			public string Urn { get; internal set; }
			public string DefaultIcon { get; internal set; }
			public string Trade { get; internal set; }
			public string Name { get; internal set; }
			public string Group { get; internal set; }
			public string GroupName { get; internal set; }
			public string AssignmentHeader { get; internal set; }
			/// <summary>
			/// Nullable, so an absent value in the file stays distinct from any enum member.
			/// </summary>
			public DataAssignmentType? DataAssignment { get; internal set; }
			public bool? UserRestricted { get; internal set; }
			public FunctionContextType? Context { get; internal set; }

			//From parameter part in raw model
			/// <summary>
			/// RawChannelModelBase
			/// Contains the current ChannelId. This will be 0 for every PackageChannel (Type) 
			/// and only set for every PackageDeviceChannel (Device).
			/// </summary>
			public string Id { get; internal set; }

			/// <summary>
			/// Contains the current sort index of a parameter group. This will be 0 for every PackageChannel (Type) 
			/// and only set for every PackageDeviceChannel (Device) and together with the id and the custom group name
			/// this defines the sorting of the device channels.
			/// </summary>
			public string SortIndex { get; internal set; }

			/// <summary>
			/// Gets the function parameters
			/// </summary>
			public IEnumerable<IRawParameterModelBase> FunctionParameters { get; internal set; }

			/// <summary>
			/// Gets the function parameter sets
			/// </summary>
			public IEnumerable<IRawParameterSet> FunctionParameterSets { get; internal set; }

			/// <summary>
			/// Each entry is a string and no format is checked here.
			/// </summary>
			public IEnumerable<string> SupportedChannels { get; internal set; }


		}
	}
}
