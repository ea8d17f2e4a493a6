namespace Selsatia.Sollemex.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Version;
    using Version = System.Version;

    /// <inheritdoc />
    /// <summary>
    /// The component versions.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "API Design")]
    public class ComponentVersionsWrapper : IComponentVersions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentVersionsWrapper"/> class.
        /// </summary>
        public ComponentVersionsWrapper()
            : this(ComponentVersions.DataModel, ComponentVersions.Obvobex)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentVersionsWrapper"/> class.
        /// </summary>
        /// <param name="dataModel">
        /// The data model.
        /// </param>
        /// <param name="obvobex">
        /// The obvobex version.
        /// </param>
        internal ComponentVersionsWrapper(Version dataModel, Version obvobex)
        {
            // The public constructor passes the component versions in ComponentVersions here; the
            // internal overload allows other versions to be supplied.
            this.DataModel = dataModel;
            this.Obvobex = obvobex;
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the date model version.
        /// </summary>
        public Version DataModel { get; private set; }

        /// <inheritdoc />
        /// <summary>
        /// Gets the OBVOBEX version.
        /// </summary>
        public Version Obvobex { get; private set; }

        /// <summary>
        /// The obvobex is to old.
        /// </summary>
        /// <param name="projectVersion">
        /// The project version.
        /// </param>
        /// <returns>
        /// A boolean value indicating whether the obvobex is to old.
        /// </returns>
        public bool ObvobexIsToOld(IProjectVersion projectVersion)
        {
            // Only major versions are compared, so minor and build differences never count as too
            // old. Example: data model 3.9 against a project at 4.0 gives true, while 3.2 against
            // 3.9 gives false.
            return this.DataModel.Major < projectVersion.DataModelVersion.Major;
        }
    }
}
