/*
 * Turns a URI into a breadcrumb name that tracks an entity. The id comes from the URI and the
 * object is loaded from a fresh repository. A ChangeableBreadCrumbName is then built that reads
 * EntityName from the object; subclasses decide which URIs they accept and may override either
 * step.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers
{
    public abstract class EntityNameResolverBase : IBreadCrumbNameResolver
    {
        /// <summary>
        /// Lazy, so the repository factory is only resolved on the first GetName call.
        /// </summary>
        private readonly Lazy<IRepositoryFactory> repositoryFactory;

        protected EntityNameResolverBase(Lazy<IRepositoryFactory> repository)
        {
            this.repositoryFactory = repository;
        }

        public abstract bool CanResolve(Uri uri);

        public virtual IBreadCrumbName GetName(Uri uri)
        {
            var idObject = uri.GetIdObject();

            using (var repository = this.repositoryFactory.Value.CreateRepository())
            {
                var serviceObject = repository.GetById<INotifyPropertyChanged>(idObject);
                if (serviceObject != null)
                {
                    return this.CreateChangeableBreadCrumbName(serviceObject);
                }
            }

            // Reached when no object exists for the id, so the caller gets null rather than a
            // name.
            return null;
        }

        protected virtual ChangeableBreadCrumbName CreateChangeableBreadCrumbName(INotifyPropertyChanged serviceObject)
        {
            if (serviceObject is IEntityModel)
            {
                return new ChangeableBreadCrumbName(
                    serviceObject,
                    PropertyNameResolver.GetPropertyName(() => ((IEntityModel)serviceObject).EntityName),
                    o => ((IEntityModel)o).EntityName);
            }
            else
            {
                // Objects without IEntityModel are read through dynamic binding, so a missing
                // EntityName member fails at run time when the name is read, not here.
                return new ChangeableBreadCrumbName(
                    serviceObject,
                    "EntityName",
                    o => ((dynamic)o).EntityName);
            }
        }
    }
}
