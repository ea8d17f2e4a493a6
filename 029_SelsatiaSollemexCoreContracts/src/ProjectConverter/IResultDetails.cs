using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes the conversion results that are created during the conversion process.
    /// </summary>
    public interface IResultDetails
    {
        /// <summary>
        /// Gets the information.
        /// </summary>
        IEnumerable<IResultDetail> Information { get; }

        /// <summary>
        /// Gets the warnings.
        /// </summary>
        IEnumerable<IResultDetail> Warnings { get; }

        /// <summary>
        /// Gets the errors.
        /// </summary>
        IEnumerable<IResultDetail> Errors { get; }

        /// <summary>
        /// Adds an information.
        /// </summary>
        /// <typeparam name="TContent">The type of the content.</typeparam>
        /// <param name="content">The content.</param>
        /// <param name="type">The type.</param>
        void AddInfo<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Log) 
            where TContent : class;

        /// <summary>
        /// Adds an warning.
        /// </summary>
        /// <typeparam name="TContent">The type of the content.</typeparam>
        /// <param name="content">The content.</param>
        /// <param name="type">The type.</param>
        void AddWarn<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Log) 
            where TContent : class;

        /// <summary>
        /// Adds errors.
        /// </summary>
        /// <typeparam name="TContent">The type of the content.</typeparam>
        /// <param name="content">The content.</param>
        /// <param name="type">The type.</param>
        void AddError<TContent>(TContent content, ResultDetailTypeEnum type = ResultDetailTypeEnum.Log) 
            where TContent : class;

        /// <summary>
        /// Concats an result detail object to this instance.
        /// </summary>
        /// <param name="details">The details that should be added.</param>
        void Concat(IResultDetails details);
    }
}
