using System;
using Selsatia.Sollemex.Universal.Interfaces;


namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Builds repositories and holds the create, update and delete actions they run. Registered
    /// actions apply to every repository it builds.
    /// </summary>
    public interface IRepositoryFactory
    {
        /// <summary>
        /// Creates a new instance of a IRepository
        /// </summary>
        IRepository CreateRepository();


        /// <summary>
        /// Registers a creation function for the repository instances which are built by the factory.
        /// </summary>
        /// <param name="predicate">
        /// a function which receives the object to instantiate and answers the question, 
        /// whether this instantiation action is appropriate for this object</param>       
        /// <param name="action">
        /// a function to instantiate the new object.
        ///
        /// This funciton should be able to manage a model collection from eitherr the url or a given enty id.
        /// The funciton is given the model collection and the ConfigurationServiceClient, which 
		/// was to act on. It expects an instance of the ServiceObject to be returned.
        ///
        /// Example:
        /// Post to the collection's uri does not return the created object.
        /// </param>
        void RegisterCreateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Registers an action to be executed after the instantiation of a given type.
        /// 
        /// This method is a wrapper to register type specific functions. The generic function
        /// will only be executed during an instantiation action through reflection, if no type
        /// explicit action has been regsiter for the moment of creation.
        /// </summary>
        /// <typeparam name="T">
        /// The type of object to register the instantiation action on.
        /// </typeparam>
        /// <param name="action">
        /// a function to instantiate the new object.
        ///
        /// This functino should be able to manage a model collection from either the url or a given enty id.
        /// The function is given the model collection and the ConfigurationServiceClient, which 
		/// was to act on. It expects an instance of the ServiceObject to be returned.
        ///
        /// Example:
        /// Post to the collection's uri does not return the created object.
        /// </param>
        void RegisterCreateAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        /// <summary>
        /// Registers how to create an association; the predicate chooses which objects the action
        /// handles.
        /// </summary>
        void RegisterCreateAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Type-specific form of the association create registration.
        /// </summary>
        void RegisterCreateAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        /// <summary>
        /// Registers creation of fixed associations, which are kept apart from ordinary association
        /// creation.
        /// </summary>
        void RegisterCreateFixedAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Type-specific form of the fixed association create registration.
        /// </summary>
        void RegisterCreateFixedAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        /// <summary>
        /// Registers a destruction function for the repository instances which are built by the factory.
        /// </summary>
        /// <param name="predicate">
        /// a function which receives the instance to get an appropriate destruction function for and answers the
        /// question, whether or not the given destruction function is appropriate for it.
        /// See predicate function in <see cref="RegisterCreateAction{T}" /> for furter imformation.
        /// </param>  
        /// <param name="action">
        /// a function to destroy an object.
        ///
        /// This function should be able to determine the uri to delete from ether the model collection or the
        /// IUniqueId of the contained object. The function is given the model collection and the
        /// configuration service client, which was to act on.
        ///
        /// Example:
        /// Post to the collection's uri does not return the created object.
        /// </param> 
        void RegisterDeleteAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Registers an action to be executed after the deletion of a given type.
        /// 
        /// This method is a wrapper to register type specific functions. The generic function
        /// will onlybe executed during a destruction action through reflection, if no typeexplicit
        /// action has been regsiter for the moment of destruction.
        /// </summary>
        /// <typeparam name="T">
        /// The type of object to register the destruction action on.
        /// </typeparam>
        /// <param name="action">
        /// a funciton to destroy an object. 
        ///
        /// This funciton should be able to determin the uri to delete from ether the model collection or the
        /// IUniqueId of the contained object. The function is given the model collection and the
        /// configuration service client which was to act on. 
        ///
        /// Example:
        /// Post to the collection's uri does not return the created object.
        /// </param> 
        void RegisterDeleteAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        /// <summary>
        /// Registers how to delete an association; the predicate chooses which objects the action
        /// handles, as for object deletion.
        /// </summary>
        void RegisterDeleteAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Registers an action to be executed after the deletion of a given type.
        /// 
        /// This method is a wrapper to register type specific functions. The generic function
        /// will onlybe executed during a destruction action through reflection, if no typeexplicit
        /// action has been regsiter for the moment of destruction.
        /// </summary>
        /// <typeparam name="T">
        /// The type of object to register the destruction action on.
        /// </typeparam>
        /// <param name="action">
        /// a funciton to destroy an object. 
        ///
        /// This funciton should be able to determin the uri to delete from ether the model collection or the
        /// IUniqueId of the contained object. The function is given the model collection and the
        /// configuration service client which was to act on. 
        ///
        /// Example:
        /// Post to the collection's uri does not return the created object.
        /// </param> 
        void RegisterDeleteAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;


        /// <summary>
        /// Registers an update function for the repository instances which are built by the factory.
        /// </summary>
        /// <param name="predicate">
        /// a function which receives the instance to get an appropriate update function for and answers the
        /// question, whether or not the given update function is appropriate for it.
        /// See predicate function in RegisterCreateAction for furter discussion.
        /// </param>  
        /// <param name="action">
        /// a function to update an object.
        /// </param> 
        void RegisterUpdateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Registers an action to be executed for the update of a given type.
        /// 
        /// This method is a wrapper to register type specific functions. The generic function
        /// will onlybe executed during an update action through reflection, if no typeexplicit
        /// action has been registed for the moment of update.
        /// </summary>
        /// <typeparam name="T">
        /// The type of object to register the update action on.
        /// </typeparam>
        /// <param name="action">
        /// a funciton to update an object.
        /// </param> 
        void RegisterUpdateAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;
    }
}
