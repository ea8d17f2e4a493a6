using System;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Dto.Association;

namespace Selsatia.Service.Configuration.EntityContainer
{
    /// <summary>
    /// The base interface for all entity containers.
    /// </summary>
    public interface IEntityContainer : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the <see cref="IEntityContainer"/>
        /// should by written to file directly.
        /// </summary>
        bool Flush { get; }

        /// <summary>
        /// Writes the metadata to the provided <see cref="Stream"/> instnace.
        /// </summary>
        /// <param name="outputStream">The <see cref="Stream"/> to use.</param>
        void Open(Stream outputStream);

        /// <summary>
        /// Adds the <see cref="ILink"/> to the outputstream.
        /// </summary>
        /// <param name="association">The <see cref="ILink"/> instance.</param>
        void Add(ILink association);

        /// <summary>
        /// Adds the <see cref="IEntity"/> with its contents to the outputstream.
        /// </summary>
        /// <param name="entity">The <see cref="IEntity"/> instance.</param>
        void Add(IEntity entity);

        /// <summary>
        /// Closes the <see cref="IEntityContainer"/>.
        /// </summary>
        void Close();
    }
}
