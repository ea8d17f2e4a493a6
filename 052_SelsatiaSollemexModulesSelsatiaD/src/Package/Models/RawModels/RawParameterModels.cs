/*
 * Three raw parameter kinds, each extending the shared raw base with one property: an optional
 * expanded flag for groups, an optional separator flag for headers, and XML elements holding JSON
 * definitions for JSON arrays. The nullable flags keep an unset state that is distinct from false.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterGroupModel: RawParameterModelBase, IRawParameterGroupModel
	{
		#region IRawParameterGroupModel
		public bool? Expanded { get; internal set; }
		#endregion
	}

	public class RawParameterHeaderModel: RawParameterModelBase, IRawParameterHeaderModel
	{
		#region IRawParameterHeaderModel
		public bool? Separator { get; internal set; }
		#endregion
	}

	public class RawParameterJsonArrayModel: RawParameterModelBase, IRawParameterJsonArrayModel
	{
		#region IRawParameterJsonArrayModel
		public IEnumerable<XElement> JsonDefinitions { get; internal set; }
		#endregion
	}
}
