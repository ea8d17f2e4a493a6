using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package restriction model.
    /// (Not ready for package specification yet.) Dependency node is a static resource. 
    /// The dependency is e.g. between two parameters Send and AlarmText that expect AlarmOnRun.
    /// The parameter is identified by the condition xpath e.g. IPackageParameterHostBaseModel/IPackageParameterModelBase and behind a key value collection (e.g. Object/Key).
    /// So the resource dependecy type contains a collection of dependencies containing a xpath and a key value dictionary as defined.
    /// The resource is "Save". A Save is true if the conditions (dependencies) are true according to an operator.
    /// The only operator is "and".
    /// </summary>
    public interface IPackageConditionModel
    {
        /// <summary>
        /// Gets the resource dependency type.
        /// </summary>
        RestrictionDepedency DependencyType { get; }

        /// <summary>
        /// Gets the condition operator.
        /// </summary>
        DepedencyOperator Operator { get; }

        /// <summary>
        /// Gets the conditions.
        /// </summary>
        IEnumerable<IPackageDependencyModel> Dependencies { get; }
    }
}
