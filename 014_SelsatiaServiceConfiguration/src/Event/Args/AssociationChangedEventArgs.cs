namespace Selsatia.Service.Configuration.Event.Args
{
    using System;
    using Selsatia.BaseSystem.Dto.Association;
    using Selsatia.BaseSystem.Url;

    public class AssociationChangedEventArgs : ResourceChangedEventArgs
    {
        public AssociationChangedEventArgs(RestUri url, string uid, DateTime changedTime, ChangeAction action, ILink association)
            : base(url, uid, changedTime)
        {
            this.Action = action;
            this.Association = association;
        }

        public ChangeAction Action { get; private set; }

        public ILink Association { get; private set; }

        public override string ToString()
        {
            return "AssociationChangeEventItem";
        }
    }
}
