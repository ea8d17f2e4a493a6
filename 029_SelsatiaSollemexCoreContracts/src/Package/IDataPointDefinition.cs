namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Definition of a Datapoint.
    /// </summary>
    public interface IDataPointDefinition
    {
        /// <summary>
        /// Globally unique Datapoint URN e.g. selsatia:gds:datapoint:<type>:<id>.
        /// </summary>
        string Urn { get; }

        /// <summary>
        /// The name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The description.
        /// </summary>
        string Description { get; }

        /// <summary>  
        /// Gets the definition of the value restriction.  
        /// </summary>
        IValueDefinition Value { get; }

        /// <summary>  
        /// Gets the definition of the sub type.  
        /// </summary>  
        ISubtypeDefinition Subtype { get; }
    }
}
