/*
 * Outcomes of a user-data merge; the last member implicitly takes the value 3.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    public enum ProjectUserDataMergeResultType
    {
        UnknowError = 0,
        Ok = 1,
        DeviceProjectNewer = 2,
        DataModelMismatch
    }
}
