namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    using System;

    /// <summary>Provides a point of contact to get parameter models in a context with the help of given context information.</summary>
    public sealed class ParameterContextFilter : IParameterContextFilter
    {
        /// <summary>Initializes a new instance of the <see cref="ParameterContextFilter" /> class.</summary>
        /// <param name="parameterSet">The parameter set.</param>
        /// <param name="parameterKey">The parameter key.</param>
        /// <param name="type">The parameter type.</param>
        public ParameterContextFilter(string parameterSet, string parameterKey, Type type)
        {
            // The type may be null; only filters with a type allow the investigator to create sets
            // and parameters.
            ParameterSet = parameterSet;
            ParameterKey = parameterKey;
            ParameterType = type;
        }

        /// <summary>Initializes a new instance of the <see cref="ParameterContextFilter" /> class.</summary>
        /// <param name="parameterSet">The parameter set.</param>
        /// <param name="parameterKey">The parameter key.</param>
        public ParameterContextFilter(string parameterSet, string parameterKey)
            : this(parameterSet, parameterKey, null)
        {
        }

        /// <summary>Gets the parameter set.</summary>
        /// <value>The parameter set.</value>
        public string ParameterSet { get; }

        /// <summary>Gets the parameter key.</summary>
        /// <value>The parameter key.</value>
        public string ParameterKey { get; }

        /// <summary>Gets the type of the parameter.</summary>
        /// <value>The type of the parameter.</value>
        public Type ParameterType { get; }

        /// <summary>Creates a new instance of <see cref="IParameterContextFilter" />.</summary>
        /// <param name="parameterSet">The parameter set.</param>
        /// <param name="parameterKey">The parameter key.</param>
        /// <typeparam name="TParameter">The type of the parameter.</typeparam>
        /// <returns>A new <see cref="IParameterContextFilter" /> instance.</returns>
        public static IParameterContextFilter CreateInstance<TParameter>(string parameterSet, string parameterKey)
            where TParameter : IParameterModel
        {
            // The generic constraint ties the filter to a parameter model interface that the
            // investigator's creator table can match.
            return new ParameterContextFilter(parameterSet, parameterKey, typeof(TParameter));
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // Any IParameterContextFilter can compare equal, not just this class.
            var item = obj as IParameterContextFilter;

            // Equality uses only set and key and ignores the type, so ("S","K",int) equals
            // ("S","K",null).
            return item != null && string.Equals(ParameterSet, item.ParameterSet)
                   && string.Equals(ParameterKey, item.ParameterKey);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash uses only set and key, matching Equals, so two filters that differ only
            // in their types get the same hash code.
            return ((ParameterSet != null ? ParameterSet.GetHashCode() : 0) * 397)
                   ^ (ParameterKey != null ? ParameterKey.GetHashCode() : 0);
        }
    }
}
