namespace Selsatia.Sollemex.Universal.Cap.Scope
{
    using System;

    /// <summary>
    /// Marks a class as the implementation of a service that lives in the given scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ScopeDependencyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeDependencyAttribute"/> class.
        /// </summary>
        /// <param name="service">The service the class provides.</param>
        /// <param name="scope">The scope the service lives in.</param>
        public ScopeDependencyAttribute(Type service, Type scope)
        {
            this.Service = service;
            this.Scope = scope;
        }

        /// <summary>
        /// Gets the service the class provides.
        /// </summary>
        public Type Service { get; }

        /// <summary>
        /// Gets the scope the service lives in.
        /// </summary>
        public Type Scope { get; }
    }
}
