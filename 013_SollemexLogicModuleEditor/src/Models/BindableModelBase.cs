/*
 * Stores property values in a per-member dictionary so derived models can back their properties
 * with NotifySet and NotifyGet instead of fields. NotifySet, called from a property setter, uses
 * the caller's member name as the key. It checks that this name is a public property, and it
 * writes the value and raises OnPropertyChanged only when the value actually changes. NotifyGet
 * returns the stored value, or default(T) when nothing has been stored yet.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class BindableModelBase : ModelBase
    {
        public BindableModelBase(IIdObject idObject) :
            base(idObject)
        {
        }

        private readonly bool isInitialising;
        /// <summary>
        /// Keyed by property name with boxed values, so a getter must ask for the same T the setter
        /// stored or the cast in NotifyGet throws InvalidCastException.
        /// </summary>
        private readonly Dictionary<string, object> propertyValuesDic = new Dictionary<string, object>();
        private readonly object objectLock = new object();
        private readonly Collection<string> collectedProperties = new Collection<string>();

        protected void NotifySet<T>(T value, [CallerMemberName] string member = "")
        {
            if (string.IsNullOrEmpty(member))
            {
                throw new ArgumentException(Selsatia.Sollemex.Resources.Resources.ValidationFailedOutOfRange, nameof(member));
            }

            // GetProperty with a bare name finds only public properties, so calling NotifySet from
            // a method or a non-public property fails here; it throws AmbiguousMatchException when
            // several public properties share the name.
            if (GetType().GetProperty(member) == null)
            {
                throw new InvalidOperationException(@"member not a public property");
            }

            lock (this.objectLock)
            {
                // A member that was never set counts as default(T), so first setting a value type
                // to its default stores nothing and raises no event; for example NotifySet(0) on
                // an int property leaves the dictionary empty.
                T oldValue = default(T);

                if (this.propertyValuesDic.TryGetValue(member, out var oldValueOutObj))
                {
                    oldValue = (T)oldValueOutObj;
                }

                // A non-null value counts as changed when Equals returns false; a null value
                // counts as changed only when it replaces a non-null one, so null over null does
                // nothing.
                if ((value != null && !value.Equals(oldValue)) || (value == null && oldValue != null))
                {
                    if (this.propertyValuesDic.ContainsKey(member))
                    {
                        this.propertyValuesDic[member] = value;
                    }
                    else
                    {
                        this.propertyValuesDic.Add(member, value);
                    }

                    if (this.isInitialising)
                    {
                        if (!this.collectedProperties.Contains(member))
                        {
                            this.collectedProperties.Add(member);
                        }
                    }
                    else
                    {
                        OnPropertyChanged(member);
                    }
                }
            }
        }

        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Hier darf es auch keine Überprüfung geben.")]
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "ToString() darf nicht verwendet werden.")]
        protected T NotifyGet<T>([CallerMemberName] string name = "")
        {
            if (this.propertyValuesDic.ContainsKey(name))
            {
                return (T)this.propertyValuesDic[name];
            }

            return default(T);
        }
    }
}
