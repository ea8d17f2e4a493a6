namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Prism.Events;

    /// <summary>
    /// The typed element delete event.
    /// </summary>
    public class TypedElementDeleteEvent : PubSubEvent<TypedElementDeleteEventArg>
    {
    }

    /// <summary>
    /// The typed element delete event arg.
    /// </summary>
    public class TypedElementDeleteEventArg
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedElementDeleteEventArg"/> class.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        public TypedElementDeleteEventArg(ILocationViewModel element)
        {
            // Subscribers receive the location view model to be deleted through this property; it
            // is fixed at construction.
            this.Element = element;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the element.
        /// </summary>
        public ILocationViewModel Element { get; private set; }

        #endregion
    }
}
