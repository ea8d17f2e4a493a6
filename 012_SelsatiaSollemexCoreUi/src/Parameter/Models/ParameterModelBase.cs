/*
 * Abstract base for parameter models. Most metadata sits in plain auto-properties, while
 * ObvobexHint is read and written through the Get and Set methods inherited from
 * DeferredModelEventsBase. Subclasses supply the type name, the string form of the value, and the
 * typed SetValue and TryGetValue pair.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public abstract class ParameterModelBase : DeferredModelEventsBase, IParameterModel
    {
        #region public properties
        public abstract string Type { get; }

        public abstract string ValueString { get; }

        /// <summary>
        /// Created once per instance and exposed without a setter, so callers share the same
        /// collection for the object's lifetime.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public string Id { get; set; }

        public string Key { get; set; }

        public int Index { get; set; }

        public string Label { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Unlike the other properties, this one has no backing field here; its value lives in the
        /// storage behind the inherited Get and Set.
        /// </summary>
        public ObvobexHintEnum ObvobexHint
        {
            get { return Get<ObvobexHintEnum>(); }
            set { Set(value); }
        }

        public IEnumerable<IParameterDependency> Dependencies { get; set; }

        public bool Persist { get; set; }

        public bool CopyToChannel { get; set; }

        public ParameterAdoptionType Adoptable { get; set; }

        public IEnumerable<XElement> GdsMetaInformation { get; set; }

        public string GroupId { get; set; }

        public IEnumerable<IParameterChangeAttributes> ChangeAttributes { get; set; }

        public bool Reference { get; set; }

        public string ReferenceSet {get; set;}

        public string ReferenceKey {get; set;}

        public ParameterReferenceType ReferenceType {get; set;}
        #endregion

        #region implementation of IParameterModel

        /// <summary>
        /// Each concrete model decides which T it accepts and how the value is stored.
        /// </summary>
        public abstract void SetValue<T>(T value);

        /// <summary>
        /// Uses the try pattern: it returns whether a value of type T was produced and passes that
        /// value through result.
        /// </summary>
        public abstract bool TryGetValue<T>(out T result);

        #endregion
    }
}
