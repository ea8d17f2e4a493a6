namespace Selsatia.Sollemex.Models
{
    using System;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Defines an analyser, which gets the direct children count of a data model collection
    /// </summary>
    public interface IDataModelChildrenCollectionAnalyser
    {
        /// <summary>
        /// Gets the direct children count of the given collection
        /// </summary>
        /// <param name="uri">collection uri to query</param>
        /// <returns>direct children count</returns>
        int GetCount(Uri uri);
    }
}
