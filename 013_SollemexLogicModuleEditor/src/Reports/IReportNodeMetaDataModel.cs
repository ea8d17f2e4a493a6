/*
 * Exposes only a read-only localized name of a node for use in reports.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    public interface IReportNodeMetaDataModel
    {
        string LocalizedName { get; }
    }
}
