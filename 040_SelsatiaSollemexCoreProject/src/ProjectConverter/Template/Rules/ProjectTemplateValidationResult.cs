/*
 * Collects the outcome of validating a parsed project template: a validity flag, details, a
 * warning flag, the firmwares used and a registry of positive ids. ProjectTemplateValidator
 * creates one result and hands it, with the configuration, to each content validator. All
 * validators therefore write into that single object.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules
{
    public class ProjectTemplateValidationResult : IProjectTemplateValidationResult
    {
        public bool IsValid { get; set; } = true;

        public IResultDetails Details { get; } = new ResultDetails();

        public bool HasWarnings { get; set; } = false;

        public IList<IProjectTemplateFirmware> UsedFirmwares { get; } = new List<IProjectTemplateFirmware>();

        /// <summary>
        /// Ids here are positive and distinct; lookups scan the whole list.
        /// </summary>
        private readonly IList<int> usedIds = new List<int>();

        private bool nogap = false;

        /// <summary>
        /// Registers id only if it is positive and not yet taken; zero, negatives and duplicates
        /// return false and change nothing.
        /// </summary>
        public bool TryAddUsedId(int id)
        {
            if (id > 0 && !usedIds.Contains(id))
            {
                usedIds.Add(id);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Registers and returns a fresh id. With no ids yet it returns 1 and sets nogap. Without
        /// nogap it scans up from 1 for the smallest free id, so {1,2,4} gives 3. With nogap it
        /// returns the maximum plus one, so after 1 and TryAddUsedId(5) the next id is 6.
        /// </summary>
        public bool TryGetUnusedId(out int id)
        {
            id = -1;

            if (!usedIds.Any())
            {
                nogap = true;
                id = 1;
            }
            else
            {
                if (!nogap)
                {
                    for (int i = 1; i <= int.MaxValue; i++)
                    {
                        if (!usedIds.Contains(i))
                        {
                            nogap = (i == usedIds.Max(usedId => usedId));
                            id = i;
                            break;
                        }
                    }
                }
                else
                {
                    var maxUsedId = usedIds.Max(usedId => usedId);

                    // If the maximum is already int.MaxValue, id stays -1 and the method returns
                    // false.
                    if (maxUsedId < int.MaxValue)
                    {
                        id = maxUsedId + 1;
                    }
                }
            }

            if (id > 0)
            {
                usedIds.Add(id);
                return true;
            }

            return false;
        }
    }

    public sealed class ProjectTemplateValidator : IProjectTemplateValidator
    {
        private readonly IEnumerable<IProjectTemplateContentValidator> projectTemplateContentValidators;

        public ProjectTemplateValidator(
            IEnumerable<IProjectTemplateContentValidator> projectTemplateContentValidators)
        {
            this.projectTemplateContentValidators = projectTemplateContentValidators;
        }

        public IProjectTemplateValidationResult Validate(Models.IConfiguration configuration)
        {
            IProjectTemplateValidationResult details = new ProjectTemplateValidationResult();

            projectTemplateContentValidators.ForEach(validator => validator.Validate(details, configuration));

            return details;
        }
    }
}
