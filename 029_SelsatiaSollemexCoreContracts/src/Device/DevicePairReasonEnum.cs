/*
 * Lists reasons for a device pairing failure: unknown, selection failed or assignment failed. Each
 * value carries a resource key for its localized description, and the enum is visible only inside
 * its own assembly.
 */
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   internal enum DevicePairReasonEnum
   {
      [LocalizableDescription("DevicePairReasonUnknown", typeof(Resources.Resources))]
      Unknown,
      [LocalizableDescription("DevicePairReasonSelectionFailed", typeof(Resources.Resources))]
      SelectFailure,
      [LocalizableDescription("DevicePairReasonAssignFailed", typeof(Resources.Resources))]
      AssignFailure
   }
}
