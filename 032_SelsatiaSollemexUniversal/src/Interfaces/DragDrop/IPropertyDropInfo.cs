/*
 * Lets a target accept a dropped transfer object together with a property info string.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
    public interface IPropertyDropInfo
    {
        void ExecutePropertyInfoDrop(ITransferObject transferObject, string propertyInfo);
    }
}
