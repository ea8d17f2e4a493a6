/*
 * Integrity rule for any service object, checking that its identity's Id and UriString are both
 * non-blank.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;

namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    public class ServiceObjectRule : ProjectIntegrityRuleBase<IServiceObject>
    {
        public override ProjectIntegrityResult Validate(IServiceObject objectToBeChecked, IRepository repository)
        {
            var model = ConvertReviewObject(objectToBeChecked);

            var result = CheckPropertyToBeNotEmpty(model, m => !string.IsNullOrWhiteSpace(m.Id.Id), "IdObject.Id");
            // Both checks run and their results are combined, so a single result can report both
            // missing values.
            result += CheckPropertyToBeNotEmpty(model, m => !string.IsNullOrWhiteSpace(m.Id.UriString), "IdObject.UriString");
            return CreateResultFromMessage(result);
        }
    }
}
