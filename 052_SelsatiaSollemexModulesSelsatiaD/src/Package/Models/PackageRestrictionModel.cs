/*
 * Carries a package restriction as plain data: a restriction type with an integer value and a list
 * of conditions. Each condition combines a dependency type, an operator and dependencies, and each
 * dependency pairs an attribute name with a Regex for its value. Every property can be set only
 * from inside the assembly.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageRestrictionModel : IPackageRestrictionModel
	{
		#region IPackageRestrictionModel
		public RestrictionType Type { get; internal set; }
		public int Value { get; internal set; }
		public IEnumerable<IPackageConditionModel> Conditions { get; internal set; }
		#endregion

		public class Condition : IPackageConditionModel
		{
			#region IPackageConditionModel
			public RestrictionDepedency DependencyType { get; internal set; }
			public DepedencyOperator Operator { get; internal set; }
			public IEnumerable<IPackageDependencyModel> Dependencies { get; internal set; }
			#endregion

			public class Dependency : IPackageDependencyModel
			{
				#region IPackageDependencyModel
				public string Attribute { get; internal set; }
				/// <summary>
				/// Value is a Regex object rather than a pattern string, so the pattern has to be
				/// valid by the time the dependency is built.
				/// </summary>
				public System.Text.RegularExpressions.Regex Value { get; internal set; }
				#endregion
			}
		}
	}
}
