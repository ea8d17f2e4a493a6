/*
 * Keeps a bindable value recomputed from an observed collection of service objects. A collection
 * observer runs the supplied evaluation on each change, passing the collection and the change
 * arguments, and the result is stored through the base class's Set.
 */
namespace Selsatia.Sollemex.Core.AssociationModels {
    using System;
    using System.Collections.Specialized;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.AssociationModels;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Mvvm;

    public class AssociationObserver<T> : NotifyBindableBase, IAssociationObserver<T> {
        public AssociationObserver(IObservableCollection<IServiceObject> observedAssociations, Func<IObservableCollection<IServiceObject>, NotifyCollectionChangedEventArgs, T> evaluationOnChange)
        {
            new CollectionObserverFactory()
                .Observe(observedAssociations)
                .OnChangeDo(eventArgs => ValueAfterAssociationChanged = evaluationOnChange(observedAssociations, eventArgs))
                .Register(this);
            // Evaluates once at construction with null event arguments, so the value is set before
            // any change arrives. Evaluation functions must therefore accept null arguments.
            ValueAfterAssociationChanged = evaluationOnChange(observedAssociations, null);
        }

        public T ValueAfterAssociationChanged
        {
            get => Get<T>();

            private set => Set(value);
        }
    }
}
