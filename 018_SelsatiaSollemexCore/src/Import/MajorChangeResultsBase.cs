/*
 * Combines many statuses into one overall status by severity. Error overrides everything and, once
 * set, never changes. Cancel overrides anything except Error. Success or Skipped sets Success only
 * when neither Error nor Cancel has been recorded.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    internal abstract class MajorChangeResultsBase : IMajorChangeResults
    {
        public MajorChangeResultStatus Status { get; private set; }

        public void UpdateStatus(MajorChangeResultStatus status)
        {
            switch (status)
            {
                case MajorChangeResultStatus.Error:
                    Status = MajorChangeResultStatus.Error;
                    return;

                case MajorChangeResultStatus.Cancel:
                    if (Status != MajorChangeResultStatus.Error)
                    {
                        Status = MajorChangeResultStatus.Cancel;
                    }

                    return;

                case MajorChangeResultStatus.Success:
                case MajorChangeResultStatus.Skipped:
                    // Skipped is folded into Success, so reporting Success, then Cancel, then
                    // Skipped ends as Cancel. A status not listed in this switch leaves Status
                    // unchanged.
                    if (Status != MajorChangeResultStatus.Error && Status != MajorChangeResultStatus.Cancel)
                    {
                        Status = MajorChangeResultStatus.Success;
                    }

                    return;
            }
        }
    }
}
