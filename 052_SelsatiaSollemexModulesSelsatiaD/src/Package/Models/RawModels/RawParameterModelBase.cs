using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	/// <summary>
	/// Parameter model base class that represents element: Parameter 
	/// from parameters.obvobex file.
	/// </summary>
	public abstract class RawParameterModelBase : IRawParameterModelBase
	{
		/// <summary>
		/// Gets the Id of the parameter that shows the index of the parameter in the parameters list from X.
		/// </summary>
		public string Id { get; internal set; }

		/// <summary>
		/// Gets the Key of the parameter that is used as the Id in the package and for the translation.
		/// </summary>
		public string Key { get; internal set; }

		/// <summary>
		/// Gets the Label of the parameter that shows the english name of the parameter.
		/// </summary>
		public string Label { get; internal set; }

		/// <summary>
		/// Gets the Index of the parameter that shows the index of the parameter in the gds file.
		/// This index is also known as ProcessItemId.
		/// </summary>
		public string Index { get; internal set; }

		/// <summary>
		/// Gets the Count of the parameter that indicates if the parameter is an single parameter (value = null) or an array (value = int).
		/// </summary>
		public int? Count { get; internal set; }

		/// <summary>
		/// Gets the DependencyParameter of the parameter that indicates the value that is compared to the StateExpression.
		/// </summary>
		public IEnumerable<string> DependencyParameter { get; internal set; }


		/// <summary>
		/// Gets the DependencyCondition of the parameter that indicates the condition value.
		/// </summary>
		public IEnumerable<string> DependencyConditions { get; internal set; }

		/// <summary>
		/// Gets the ObvobexHint of the parameter that shows which functional group the parameter belongs to.
		/// </summary>
		public ObvobexHintEnum? ObvobexHint { get; internal set; }

		/// <summary>
		/// Gets if the Parameter should be Persisted or not. (For limited OS-Versions e.g. OS Standard = Not Not supported (will be ignored))
		/// </summary>
		public bool? Persist { get; internal set; }

		/// <summary>
		/// Gets if the Parameter should be copied or not. 
		/// If copy to channel is set to true this parameter is copied to a newly added channel on the devicedetails screen.
		/// </summary>
		public bool? CopyToChannel { get; internal set; }

		/// <summary>
		/// Gets the Adoptable information. Fore more info see documentation.
		/// </summary>
		public ParameterAdoptionType? Adoptable { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether the parameter is used and persisted in the configuration (IO-Server) or not. 
		/// If UsedInConfiguration is set to false this parameter is not persisted in the configuration, 
		/// although it can have a reference to KNX, and can be changed via set and get methods. 
		/// If UsedInConfiguration is not set to false this parameter is persisted in the KNX configuration like every other parameter.
		/// </summary>
		public bool? UsedInConfiguration { get; internal set; }

		/// <summary>
		/// Gets the gds meta information.
		/// This contains e.g. a display format information or an event trigger definition.
		/// </summary>
		public IEnumerable<XElement> GdsMetaInformation { get; internal set; }

		/// <summary>
		/// Gets the id of the parameter group in the deviceDefinition.s where the help of the parameter will be found.
		/// </summary>
		public string GroupId { get; internal set; }

		/// <summary>
		/// Gets the help text of the parameter that shows the description of 
		/// a parameter shown at a different location in the application (mouse over information field in OBVOBEX).
		/// </summary>
		public string HelpText { get; internal set; }

		/// <summary>
		/// Gets the collection of change attributes.
		/// </summary>
		public IEnumerable<IRawParameterChangeAttributes> ChangeAttributes { get; internal set; }
		/// <summary>
		/// Indicates if the parameter is a reference parameter. This can be used for the merge
		/// </summary>
		public bool? Reference { get; internal set; }

		/// <summary>
		/// Key in this parameterset being referenced.
		/// </summary>
		public string ReferenceSet { get; internal set; }

		/// <summary>
		/// Key to the referenced parameterset.
		/// </summary>
		public string ReferenceKey { get; internal set; }

		/// <summary>
		/// Together with ReferenceSet and ReferenceKey, describes how this parameter points at
		/// another parameter set; null when unset.
		/// </summary>
		public ParameterReferenceType? ReferenceType { get; internal set; }
	}
}
