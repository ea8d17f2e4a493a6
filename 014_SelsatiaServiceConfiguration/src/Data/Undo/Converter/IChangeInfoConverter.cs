using System;
using System.Collections.Generic;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Data.Undo.Converter
{
    /// <summary>
    /// Interface of the <see cref="IChangeInfo"/> converter, which is responsible to convert undo/redo logs
    /// into different resource changed events  <see cref="ResourceChangedEventArgs"/>.
    /// </summary>
    public interface IChangeInfoConverter
    {
        /// <summary>
        ///  Converts an <see cref="IChangeInfo"/> into a <see cref="ResourceChangedEventArgs"/> sequence.
        /// </summary>
        /// <param name="changeInfo">
        /// An undo/redo <see cref="IChangeInfo"/> instance
        /// </param>
        /// <param name="changedTime">
        /// The <see cref="DateTime"/>, when the underlying undo/redo action was performed
        /// </param>
        /// <returns>
        /// A list of <see cref="ResourceChangedEventArgs"/> instances, never null.
        /// </returns>
        IEnumerable<ResourceChangedEventArgs> Convert(IChangeInfo changeInfo, DateTime changedTime);
    }
}
