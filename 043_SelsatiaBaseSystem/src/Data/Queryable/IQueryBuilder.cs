using System;

namespace Selsatia.BaseSystem.Data.Queryable
{
    public interface IQueryBuilder<TQueryColumnProvider> where TQueryColumnProvider : IColumnProvider
    {
        /// <summary>
        /// Fluent use: pick a column with Where, apply Equals, NotEquals or StartsWith, then call
        /// Build.
        /// </summary>
        IQueryBuilder<TQueryColumnProvider> Where(Func<TQueryColumnProvider, IColumn> keySelector);
        /// <summary>
        /// Overloads object.Equals. A string argument binds here, but an object-typed argument
        /// calls object.Equals instead.
        /// </summary>
        IQueryBuilder<TQueryColumnProvider> Equals(string value);
        IQueryBuilder<TQueryColumnProvider> NotEquals(string value);
        IQuery Build();

		/// <summary>
		/// Constructs an 'StartsWith' type query, that is, returns all entities which belong to the specified uid.
		/// Note that the passed in value is case sensitive !
		/// </summary>
		/// <param name="value">The uid/uri</param>
		IQueryBuilder<TQueryColumnProvider> StartsWith(string value);

        /// <summary>
        /// Constructs an 'StartsWith' type query, that is, returns all entities which belong to the specified uri.
        /// Note that the passed in value is case sensitive !
        /// </summary>
        /// <param name="value">The uri.</param>
        IQueryBuilder<TQueryColumnProvider> StartsWith(Uri value);
    }
}
