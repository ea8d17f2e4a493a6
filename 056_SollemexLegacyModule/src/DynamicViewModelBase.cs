using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using System;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;

namespace Sollemex.LegacyModule
{

    /// <summary>
    /// Base class for all view models for dynamic model that wrapped by a dynamic view model class (Ctemplate, Virtualdevice),
    /// shared common functionality - error handling, subscription to model changes.
    /// </summary>
    public abstract class DynamicViewModelBase : DynamicObject, IDisposable, IWeakEventListener, IDynamicViewModel, IDataErrorInfo, IDragSource
    {
        #region fields

        private readonly RelayCommand deleteCommand;

        private readonly RelayCommand duplicateCommand;

        private readonly ICommand createAssociationCommand;

        private readonly ICommand deleteAssociationCommand;

        private IDynamicModel model;

        private bool alreadyDisposed;

        #endregion // fields

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion //events

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicViewModelBase" /> class.
        /// </summary>
        /// <param name="model">The dynamic model.</param>
        /// <exception cref="ArgumentNullException">If the model is null.</exception>
        protected DynamicViewModelBase(IDynamicModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "The model parameter 'newModel' must not be null."));
            }

            this.Model = model;
            this.PropertyChangedEventManagerHelper = new PropertyChangedEventManagerHelper();

            this.ErrorsOnValidation = new Dictionary<string, IValidationError>();

            // TypeValidator is abstract and runs inside this base constructor, before any derived
            // constructor body, so derived fields are still at their defaults when it executes.
            // Model, PropertyChangedEventManagerHelper and ErrorsOnValidation are already set at
            // this point, so the validator can record a validation error.
            this.TypeValidator(model);

            // The default deleter does nothing and the default predicate always allows deletion,
            // so the command is harmless until an owner supplies real behaviour.
            this.Deleter = (mod) => { };
            this.CanDelete = (dyViewModel) => { return true; };

            // The lambdas read Deleter and CanDelete each time the command executes, so assigning
            // those properties after construction takes effect without rebuilding the command.
            this.deleteCommand = new RelayCommand(ignored => this.Deleter(this.Model), ignored => this.CanDelete(this));

            this.Duplicater = (mod) => { };

            this.duplicateCommand = new RelayCommand(ignored => this.Duplicater(this.Model));

            // The command parameter is cast directly, so anything that is not a
            // DynamicViewModelBase throws InvalidCastException, while a null parameter is passed
            // on as null.
            this.createAssociationCommand = new RelayCommand(param => CreateAssociation((DynamicViewModelBase)param), param => CanDeleteAssociation((DynamicViewModelBase)param));
            this.deleteAssociationCommand = new RelayCommand(param => DeleteAssociation((DynamicViewModelBase)param), param => CanDeleteAssociation((DynamicViewModelBase)param));
        }

        #endregion //constructors

        #region IDragSource Members

        /// <summary>
        /// Creates the drag transfer object.
        /// </summary>
        /// <returns>The drag transfer object.</returns>
        public ITransferObject CreateTransferObject()
        {
            // GetType returns the runtime derived type, so the transfer object carries the
            // concrete class name along with the model Id.
            return new SerializedServiceObject(this.Model.Id, this.GetType().Name);
        }

        #endregion //IDragSource Members

        #region Callbacks

        /// <summary>
        /// registers to changes of the model-property and acts as the normal GetMember-Method
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="result">The result.</param>
        /// <returns>true if the value of the property was retrieved</returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // The member is read first and the change listener is registered afterwards, even when
            // the read fails. This means change notifications are only forwarded for members that
            // have been read at least once through this view model.
            bool success = this.Model.TryGetMember(binder, out result);
            this.PropertyChangedEventManagerHelper.AddListenerOnce(this.Model, this, binder.Name);
            return success;
        }

        /// <summary>
        /// executes the SetMember()-Method on the model
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="DynamicViewModelBaseException">If the object is already disposed.</exception>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (this.alreadyDisposed)
            {
                throw new DynamicViewModelBaseException(
                    string.Format(CultureInfo.InvariantCulture, "This object {0} is already disposed: ", this));
            }

            // Reads stay allowed after disposal, but writes are rejected by the check above.
            return this.Model.TrySetMember(binder, value);
        }

        /// <summary>
        /// eg. propertyChanged in the model will be processed here
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="sender">message sender</param>
        /// <param name="e">message</param>
        /// <returns></returns>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events whose arguments are not PropertyChangedEventArgs become null here and are
            // ignored. Returning true tells the weak event manager the event was handled.
            this.ModelPropertyChanged(e as PropertyChangedEventArgs);
            return true;
        }

        #endregion

        #region IDisposable and Dispose-Pattern

        public void Dispose()
        {
            this.Dispose(isDisposing: true);
            // Disposal is already complete here, so any finalizer a derived class declares is
            // skipped.
            GC.SuppressFinalize(this);
        }

        #endregion
        #region eventsubscriptions and event propagation
        /// <summary>
        /// Registers for property change event with a specified property name.
        /// </summary>
        /// <param name="propertyExpression">The property expression.</param>
        protected void RegisterPropertyChangeEvent(Expression<Func<object>> propertyExpression)
        {
            string propertyName = this.GetPropertyName(propertyExpression);
            if (!string.IsNullOrEmpty(propertyName))
            {
                // A listener is added only when a name could be read from the expression. An
                // unsupported expression is silently ignored.
                this.PropertyChangedEventManagerHelper.AddListenerOnce(this.Model, this, propertyName);
            }
        }

        #endregion //eventsubscriptions and event propagation

        #region helper methods

        protected string GetPropertyName(Expression<Func<object>> property)
        {
            if (Equals(property, null)) return String.Empty;
            // A property of value type, such as () => this.Count, is boxed to object, which wraps
            // the member access in a Convert node. That wrapper is unwrapped here.
            if (property.Body.NodeType == ExpressionType.Convert)
            {
                var expression = (UnaryExpression)property.Body;
                if (expression.Operand.NodeType == ExpressionType.MemberAccess)
                {
                    var expressionOperand = (MemberExpression)expression.Operand;
                    return expressionOperand.Member.Name;
                }
            }
            if (property.Body.NodeType == ExpressionType.MemberAccess)
            {
                var expression = (MemberExpression)property.Body;
                return expression.Member.Name;
            }
            // Any other body, for example a method call, gives an empty name, and the caller then
            // registers nothing.
            return String.Empty;
        }


        /// <summary>
        /// releases resources and unregisters from events
        /// </summary>
        protected virtual void OnDispose() { }

        /// <summary>
        /// Sets a validation error.
        /// </summary>
        /// <param name="validationError">The validation error.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorCode">The error code.</param>
        protected void SetValidationError(ValidationError validationError, string propertyName, ErrorCodes errorCode)
        {
            // The error code is added to the caller's object. All existing entries are then
            // removed, so at most one property holds an error at a time, and the Add below cannot
            // hit a duplicate key.
            validationError.Errors.Add(errorCode);
            this.ErrorsOnValidation.Clear();
            this.ErrorsOnValidation.Add(propertyName, validationError);
        }

        #endregion //helper methods

        #region vitual methods

        /// <summary>
        /// Deletes an association to another DynamicViewModelBase to the view model.
        /// </summary>
        /// <param name="dynamicViewModelBase">The dynamic view model.</param>
        /// <exception cref="NotImplementedException">Override</exception>
        protected virtual void DeleteAssociation(DynamicViewModelBase dynamicViewModelBase)
        {
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The DeleteAssociation method must be overridden in the derived class to use it."));
        }

        /// <summary>
        /// Determines whether an association to another DynamicViewModelBase can be deleted.
        /// </summary>
        /// <param name="dynamicViewModel">The dynamic view model.</param>
        /// <returns></returns>
        protected virtual bool CanDeleteAssociation(DynamicViewModelBase dynamicViewModel) { return true; }

        /// <summary>
        /// Creates an association with another DynamicViewModelBase to the view model.
        /// </summary>
        /// <param name="dynamicViewModelBase">The dynamic view model.</param>
        /// <exception cref="NotImplementedException">Override</exception>
        protected virtual void CreateAssociation(DynamicViewModelBase dynamicViewModelBase)
        {
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The CreateAssociation method must be overridden in the derived class to use it."));
        }

        #endregion //vitual methods


        /// <summary>
        /// Creates a method which sets the validation error in the object,
        /// The methods checks if the new type is valid and permitted base type
        /// The type of a model must not be set dynamically
        /// </summary>
        /// <param name="newModel"></param>
        protected abstract void TypeValidator(IDynamicModel newModel);

        /// <summary>
        /// Registers the model to the event aggregator - needs to detect pan key controls for a specific model
        /// </summary>
        protected abstract void SubscribeToEventAggregator();

        /// <summary>
        /// Gets or sets the deleter.
        /// </summary>
        /// <value>The deleter.</value>
        public Action<IDynamicModel> Deleter { get; set; }

        /// <summary>
        /// Gets or sets the duplicater.
        /// </summary>
        /// <value>The duplicater.</value>
        public Action<IDynamicModel> Duplicater { get; set; }

        /// <summary>
        /// Gets or sets the predicate for deletion.
        /// </summary>
        /// <value>The can delete predicate.</value>
        public Predicate<DynamicViewModelBase> CanDelete { get; set; }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>The delete command.</value>
        public ICommand DeleteCommand
        {
            get { return this.deleteCommand; }
        }

        /// <summary>
        /// Gets duplicate command
        /// </summary>
        /// <value>The duplicate command.</value>
        public RelayCommand DuplicateCommand
        {
            get { return this.duplicateCommand; }
        }

        /// <summary>
        /// Gets the URI of the service object relative to the ConfigurationService BaseUri.
        /// </summary>
        public Uri Uri
        {
            get
            {
                return this.Model.Id.Uri;
            }
        }

        /// <summary>
        /// Gets the base URI of the ConfigurationService.
        /// </summary>
        public Uri BaseUri
        {
            get
            {
                return this.Model.BaseUri;
            }
        }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreationDate
        {
            get
            {
                return this.Model.CreationDate;
            }
        }


        /// <summary>
        /// Gets the ID of the ServiceObject
        /// </summary>
        public IIdObject Id
        {
            get
            {
                return this.Model.Id;
            }
        }

        Selsatia.Sollemex.Universal.Interfaces.IIdObject IViewModel.Id => new Selsatia.Sollemex.Universal.Model.IdObject(this.Model.Id.UriString);

        /// <summary>
        /// Gets or sets the model of this view model.
        /// </summary>
        public IDynamicModel Model
        {
            get { return this.model; }

            // Model can be assigned only once. A second assignment throws, even if it uses the
            // same instance. The constructor always sets it to a non-null value.
            set
            {
                if (this.model != null)
                {
                    throw new DynamicViewModelBaseException("The model can not be exchanged if it is already set.");
                }
                this.model = value;
            }
        }

        /// <summary>
        /// Gets the clickCommand for creating a new product type association (->ProductTypeAssociationViewConfiguration)
        /// </summary>
        public ICommand CreateAssociationCommand
        {
            get { return this.createAssociationCommand; }
        }

        /// <summary>
        /// Gets the clickCommand for deleting a new product type association (->ProductTypeAssociationViewConfiguration)
        /// </summary>
        public ICommand DeleteAssociationCommand
        {
            get { return this.deleteAssociationCommand; }
        }

        /// <summary>
        /// Gets or sets the general error string.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Contains the association between the property names and the validation errors.
        /// </summary>
        public Dictionary<string, IValidationError> ErrorsOnValidation { get; set; }

        /// <summary>
        /// Gets the property change event manager.
        /// </summary>
        protected PropertyChangedEventManagerHelper PropertyChangedEventManagerHelper { get; private set; }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">The property that has changed.</param>
        /// <returns>Error message.</returns>
        public string this[string columnName]
        {
            get
            {
                if (columnName != null)
                {
                    // Only EntityName is looked up. Every other column returns the shared Error
                    // string unchanged.
                    switch (columnName)
                    {
                        case "EntityName":
                            IValidationError validationsError;
                            if (this.ErrorsOnValidation.ContainsKey(columnName) &&
                                this.ErrorsOnValidation.TryGetValue(columnName, out validationsError))
                                if (validationsError.HasErrors)
                                {
                                    // The first error code's name is used as the resource key. If
                                    // no such resource exists, ResourceManager returns null.
                                    this.Error = Resources.ResourceManager.GetString(validationsError.Errors.First().ToString());
                                }
                            break;
                    }
                }
                return this.Error;
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe happening between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #region private helper

        private void ModelPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e != null) OnPropertyChanged(e.PropertyName);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // This guard makes repeated Dispose calls do nothing.
            if (this.alreadyDisposed)
            {
                return;
            }

            // OnDispose runs only on an explicit Dispose and not from a finalizer path. If it
            // throws, the flag below stays false and a later Dispose will try again.
            if (isDisposing)
            {
                this.OnDispose();
            }

            this.alreadyDisposed = true;
        }

        #endregion //private helper
    }
}
