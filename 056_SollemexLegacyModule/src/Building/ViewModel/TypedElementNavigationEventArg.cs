/*
 * Immutable event payload that names the element to navigate to and, optionally, its parent. Both
 * values are fixed in the constructor and exposed through read-only properties.
 */
using System;
using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementNavigationEventArg : EventArgs
    {
        #region Member Variables (2) 

        private readonly ITypedElement navigationTarget;
        private readonly ITypedElement parent;

        #endregion Member Variables 

        #region Constructors (1) 

        /// <summary>
        /// Parent defaults to null, so subscribers must handle a missing parent; navigationTarget
        /// is stored without a null check.
        /// </summary>
        public TypedElementNavigationEventArg(ITypedElement navigationTarget, ITypedElement parent = null)
        {
            this.navigationTarget = navigationTarget;
            this.parent = parent;
        }

        #endregion Constructors 

        #region Events and Informations (2) 

        public ITypedElement NavigationTarget
        {
            get
            {
                return this.navigationTarget;
            }
        }

        public ITypedElement Parent
        {
            get
            {
                return this.parent;
            }
        }

        #endregion Events and Informations 
    }
}
