/*
 * Runs every registered repairer and, on request, every registered rule against the service
 * objects that belong to the current project. It collects their non-empty messages in
 * ValidationMessages. Both public entry points share one routine that opens a single repository,
 * takes one snapshot of the project's objects and hands the same list and repository to each
 * repairer and then to each rule. Only rule messages can make the result false, so Repair always
 * returns true even when repairers report messages.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    /// <summary>
    /// Service which checks whether repairers or rules violate the integrity of business and configuration data.
    /// </summary>
    public class ProjectIntegrityService : IProjectIntegrityService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectIntegrityService));
        private readonly IEnumerable<IProjectIntegrityRepairer> repairer;
        private readonly IEnumerable<IProjectIntegrityRule> rules;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectIntegrityService"/> class.
        /// </summary>
        /// <param name="repairer">The repairer list.</param>
        /// <param name="rules">The rules.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="currentProjectProvider">The current project provider.</param>
        public ProjectIntegrityService(
            IEnumerable<IProjectIntegrityRepairer> repairer,
            IEnumerable<IProjectIntegrityRule> rules,
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.repairer = repairer;
            this.rules = rules;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <inheritdoc />
        public List<string> ValidationMessages { get; } = new List<string>();

        /// <inheritdoc />
        public bool RepairAndValidate()
        {
            return this.ValidateAndRepairInternal(true);
        }

        /// <inheritdoc />
        public bool Repair()
        {
            return this.ValidateAndRepairInternal(false);
        }

        private bool ValidateAndRepairInternal(bool withValidation)
        {
            // Messages from an earlier run are dropped, so ValidationMessages reflects only the
            // most recent call.
            this.ValidationMessages.Clear();

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The snapshot is taken once and is not re-read after the repairers run, so rules
                // see the same object list that the repairers received.
                var allEntities = repository.GetAllServiceObjects()
                                            .Where(this.currentProjectProvider.IsInProject)
                                            .ToList();

                var validationPassed = true;

                // Repairers run before the rules. Their messages are recorded, but they never
                // clear validationPassed.
                foreach (var projectIntegrityRepairer in this.repairer)
                {
                    Log.Debug($"Running repairer {projectIntegrityRepairer}");
                    foreach (var message in projectIntegrityRepairer.CheckAndRepair(allEntities, repository))
                    {
                        // Rules and repairers may return empty or null strings to mean that
                        // nothing was found, so these are skipped rather than stored.
                        if (!string.IsNullOrEmpty(message))
                        {
                            this.ValidationMessages.Add(message);
                        }
                    }
                }

                // Repair passes false here, so no rule runs and validationPassed stays true.
                if (withValidation)
                {
                    foreach (var projectIntegrityRule in this.rules)
                    {
                        Log.Debug($"Running rule {projectIntegrityRule}");
                        foreach (var message in projectIntegrityRule.Validate(allEntities, repository))
                        {
                            if (!string.IsNullOrEmpty(message))
                            {
                                this.ValidationMessages.Add(message);
                                Log.Debug($"Rule violation: {projectIntegrityRule} ");
                                // A single non-empty rule message is enough to fail the whole
                                // validation, but the remaining rules still run so that every
                                // message is collected.
                                validationPassed = false;
                            }
                        }
                    }
                }

                // The log output is written whenever any message exists, including repairer-only
                // messages on a passing run.
                if (this.ValidationMessages.Any())
                {
                    this.LogResult();
                }

                return validationPassed;
            }
        }

        private void LogResult()
        {
            Log.Error("Validation errors occured:");
            // The heading is logged at Error level, and each message is then logged at Info level
            // from a copy of the list.
            this.ValidationMessages.ToArray().Foreach(m => Log.Info(m));
        }
    }
}
