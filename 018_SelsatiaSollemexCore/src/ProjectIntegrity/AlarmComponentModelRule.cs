/*
 * Integrity rule for alarm component models: it converts the checked object to that model type and
 * reports a problem when its TypeUrn is null, empty or whitespace.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;

namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    public class AlarmComponentModelRule : ProjectIntegrityRuleBase<IAlarmComponentModel>
    {
        public override ProjectIntegrityResult Validate(IServiceObject objectToBeChecked, IRepository repository)
        {
            var model = ConvertReviewObject(objectToBeChecked);
            var result = CheckPropertyToBeNotEmpty(model, m => !string.IsNullOrWhiteSpace(m.TypeUrn), nameof(model.TypeUrn));
            return CreateResultFromMessage(result);
        }
    }
}
