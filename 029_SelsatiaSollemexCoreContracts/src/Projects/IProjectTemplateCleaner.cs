namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Strips project-specific content from a template before it is used as a real project. Only
    /// devices and typed elements are removed from the technical project; the project model
    /// argument is accepted but not needed for this.
    /// </summary>
    public interface IProjectTemplateCleaner
    {
        /// <summary>
        /// When a 'real' project will be created out of a template, all project specific devices
        /// and typed objects need to be removed.
        /// Up until now (13.10.2017) this service does only remove devices and typed elements from
        /// a technicalproject.
        /// BIM Database has to be done yet and will technically by far more sophisticated.
        /// Therefore a redesign of this process should bring much more easiness. Maybe a bend configuration
        /// with a pipeline to do this work in different steps would be a good choice here. 
        /// </summary>
        /// <param name="repository">All services, that are part of the technical project.</param>
        /// <param name="projectModel">
        /// The project that sould be cleaned.
        /// Obsolete with regard to removement of devices and typed alements from a technical project, 
        /// but could be important when clean up BIM Database.
        /// </param>
        void Clean(IRepository repository, IProjectModel projectModel);
    }
}
