/*
 * Entity model tagged with a type, a sub-type and a UI type; both constructors only pass their
 * arguments on to EntityModelBase.
 */
namespace Selsatia.Sollemex.Core.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    public class TypedElementModel : EntityModelBase, ITypedElementModel
    {
        #region Constructors and Destructors

        public TypedElementModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public TypedElementModel(string id, System.Uri uri, string author, System.DateTime created, System.DateTime lastModified)
            : base(id, uri, author, created, lastModified)
        {
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public TypedElementTypeEnum Type { get; set; }

        /// <summary>
        /// Uses the same enum that LocationSubTypeChecker.IsValid compares parent and child kinds
        /// by.
        /// </summary>
        public TypedElementSubTypeEnum SubType { get; set; }

        public UiTypeEnum UiType { get; set; }

        #endregion Public Properties
    }
}
