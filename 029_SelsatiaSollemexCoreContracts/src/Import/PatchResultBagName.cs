/*
 * Internal names used as IPatchResultBag keys, numbered implicitly from zero starting with
 * FunctionCompleterService.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    internal enum PatchResultBagName
    {
        FunctionCompleterService,

        SmartIndexCompleterService,

        MovedLocationsCompleterService,

        UserCompleterService,
        DeviceHashingMergeRules,
        MovedLocations,
        ProjectUser,
        RemoveXml,
        SmartIndex,
        Visualization,
        ComponentArrivingOnTarget
    }
}
