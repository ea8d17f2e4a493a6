/*
 * Contract that returns a count of children for the collection at a URI.
 */
using System;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IDataModelChildrenCollectionAnalyser
    {
        int GetCount(Uri uri);
    }
}
