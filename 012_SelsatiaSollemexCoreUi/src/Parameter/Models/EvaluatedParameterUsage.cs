/*
 * Pairs a parameter model with the set it was evaluated in, plus flags marking it as unused or
 * generic. Dependencies, ValueString, Id and Persist are read from Model on every access, so Model
 * must be assigned before any of them is read.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    class EvaluatedParameterUsage : IEvaluatedParameterUsage
    {
        public IParameterModel Model { get; internal set; }

        public string Set { get; internal set; }

        public IEnumerable<IParameterDependency> Dependencies
        {
            get { return Model.Dependencies; }
        }

        public string ValueString
        {
            get { return Model.ValueString; }
        }

        public string Id
        {
            get { return Model.Id; }
        }

        public bool Persist
        {
            get { return Model.Persist; }
        }

        public bool IsUnused { get; internal set; }

        public bool IsGeneric { get; internal set; }
    }
}
