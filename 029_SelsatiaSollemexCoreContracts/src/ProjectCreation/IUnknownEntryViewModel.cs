namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// One entry in the creation result that could not be imported. The dialog lists it with its
    /// type, position in the terminal data, version and bus address.
    /// </summary>
    public interface IUnknownEntryViewModel
    {
        /// <summary>
        /// Gets the type name of invalid device or project object
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the line in terminal jason data
        /// </summary>
        string Line { get; }

        /// <summary>
        /// Gets a suggestion for a type which has to be imported instead of the invalid type
        /// </summary>
        string Remark { get; }

        /// <summary>
        /// Gets the version of invalid device
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the BusAddress of invalid device, otherwise it is empty
        /// </summary>
        string BusAddress { get; }
    }
}
