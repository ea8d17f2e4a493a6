using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// View model for the list with knx datapoints.
    /// </summary>
    /// <seealso cref="IListViewModel"/>
    public interface IKnxDataPointListViewModel : IDropTarget, IEditableDataPointListViewModelBase
    {
        /// <summary>
        /// Creates a new model by first checking the possible <see cref="IDptType"/>s.
        /// </summary>
        /// 
        /// <returns> The created <c>KnxDataPointModel</c>. </returns>
        IKnxDataPointModel CreateNewModel();

        /// <summary>
        ///     Adds a datpoint model.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        void AddDataPoint(IKnxDataPointModel model);
    }
}
