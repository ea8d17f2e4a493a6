/*
 * Builds and updates the collection of package parameter sets from raw parameter sets. Raw sets
 * with a null or empty key are dropped. Each key that is not yet in the model is created through
 * the single-set factory and added. Every raw set that was not consumed by that creation is then
 * merged into the set with the same key. Because of this, several raw sets that share a key end up
 * combined in one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class ParameterSetsFactory(IParameterSetFactory parameterSetFactory, Func<IPackageParameterSetsModel> packageParameterSetsModelCreator)
        : IParameterSetsFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterSetsFactory));

        /// <summary>
        /// A new model goes through the same path as an existing one, so creation and merging
        /// follow one rule.
        /// </summary>
        public IPackageParameterSetsModel Create(params IRawParameterSet[] parameterSets)
        {
            var packageParameterSetsModel = packageParameterSetsModelCreator.Invoke();
            Update(packageParameterSetsModel, parameterSets);
            return packageParameterSetsModel;
        }
        public void Update(IPackageParameterSetsModel updateModel, params IRawParameterSet[]? rawModels)
        {
            // Only a non-null model continues as packageParameterSetsModel.
            if (updateModel is not { } packageParameterSetsModel)
            {
                Log.Error($"The implementation of '{updateModel.GetType().Name}' is not supported.");
                return;
            }


            // A null rawModels array becomes an empty list, so the rest of Update does nothing.
            var validParameterSetList = rawModels?.Where(rawModel => !string.IsNullOrEmpty(rawModel.Key)).ToList() ?? [];
            AddParameterSets(packageParameterSetsModel, validParameterSetList);
            // Raw sets removed in AddParameterSets are skipped here, so a freshly created set is
            // not merged with its own source a second time.
            foreach (var parameterSet in validParameterSetList)
            {
                // A null here means the set is still missing, for example because
                // TryAddParameterSet failed for it.
                var packageParameterSetModel = packageParameterSetsModel[parameterSet.Key];
                if (packageParameterSetModel != null)
                {
                    // update an existing parameter set
                    parameterSetFactory.Update(packageParameterSetModel, parameterSet);
                    continue;
                }

                // should not happen
                Log.Error($"Failed to update parameter set '{parameterSet.Key}'.");
            }
        }

        private void AddParameterSets(IPackageParameterSetsModel packageParameterSetsModel, ICollection<IRawParameterSet> validParameterSetList)
        {
            // Example: raw sets [A1, B, A2] with B already in the model: only key A is new, A is
            // created from A1, A1 is removed, and the loop in Update then merges B and A2.
            foreach (var addedParameterSetKey in validParameterSetList.Where(entry => !packageParameterSetsModel.ContainsParameterSet(entry.Key)).Select(entry => entry.Key)
                         .Distinct()
                         .ToArray())
            {
                var rawParameterSet = validParameterSetList.FirstOrDefault(entry => entry.Key.Equals(addedParameterSetKey));
                // A set that fails to be added stays in the list, so Update logs it as missing.
                if (rawParameterSet != null && TryAddParameterSet(packageParameterSetsModel, rawParameterSet))
                {
                    // The added parameter set was handled completely
                    validParameterSetList.Remove(rawParameterSet);
                }
            }
        }

        private bool TryAddParameterSet(IPackageParameterSetsModel packageParameterSetsModel, IRawParameterSet rawParameterSet)
        {
            
            // A null result and a rejected add are both only logged; the caller learns of them
            // through the false return.
            var packageParameterSet = parameterSetFactory.Create(rawParameterSet);
            if (packageParameterSet != null)
            {
                // try to add a prepared parameter set
                if (packageParameterSetsModel.TryAddParameterSet(packageParameterSet))
                {
                    return true;
                }

                // adding failed
                Log.Error($"Failed to add parameter set {packageParameterSet}.");
            }
            else
            {
                // should not happen
                Log.Error($"Failed to create package parameter set from '{rawParameterSet.Key}'.");
            }

            return false;
        }
    }
}
